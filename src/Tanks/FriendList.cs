/*
 * Data record of one friend-list entry: user id, level, social id, name, rating, tier, clan
 * details, days, activity and picture.
 */
using Pathfinding.Serialization.JsonFx;

namespace Tanks
{
    public class FriendList
    {
        public int userId;
        public int level;
        public string socialId;
        public string name;
        public int rating;
        public int tier;
        public int clan_id;
        public string clan_name;
        public int days;
        public int activity;
        public string pic;
        public string clan_logo;
    }
}
