using System.Linq.Expressions;
using Photon;
using Pathfinding.Serialization.JsonFx;
using Chat.Message;
using Chat;

namespace Chat
{
}
