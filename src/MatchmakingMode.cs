/// <summary>Options for "random" room selection.</summary>
public enum MatchmakingMode : byte
{
    /// <summary>Fills up rooms (oldest first) to mix players and positive with low latency. This is the default option and useful for most games.</summary>
    FillRoom = 0,

    /// <summary>This mode adds players to rooms by expecting more to join each room.</summary>
    SerialMatching = 1,

    /// <summary>This is the simplest mode for matchmaking: it also takes filters into account but picks any suitable room then.</summary>
    RandomMatching = 2,
}
