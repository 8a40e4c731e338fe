#pragma warning disable 1591

/// <summary>
/// Action types for Facebook app requests.
/// </summary>
public enum FBAppRequestActionType
{
    Send,
    AskFor,
    Turn,
    Undefined
}

public enum FBAppRequestState
{
    Pending,
    Deleted,
}

/// <summary>
/// Lower-case names match the profile image size values used by the Facebook API.
/// </summary>
public enum FacebookProfileImageSize
{
    large,
    normal,
    small,
    square,
}
