/// <summary>
/// Settings and states for networked play: cloud region, connection progress, authentication, join
/// style, lobby and matchmaking. The file also covers what rigidbody and transform serialization
/// sends, log detail, which server is connected and how views are synchronized.
/// </summary>
public enum CloudServerRegion
{
    EU = 0,
    US = 1,
    Asia = 2,
    Japan = 3
}

public enum ConnectionState
{
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
    Disconnecting = 3,
    InitializingApplication = 4
}

/// <summary>
/// The underlying type is byte, and None sits at 255, apart from 0–2.
/// </summary>
public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,
    None = 255
}

internal enum JoinType
{
    CreateGame = 0,
    JoinGame = 1,
    JoinRandomGame = 2,
    JoinOrCreateOnDemand = 3
}

/// <summary>
/// The members start at 1, so default(LobbyType), which is 0, is not a named member.
/// </summary>
public enum LobbyType : byte
{
    Default = 1,
    SqlLobby = 2
}

public enum MatchmakingMode : byte
{
    FillRoom = 0,
    SerialMatching = 1,
    RandomMatching = 2
}

public enum OnSerializeRigidBody
{
    OnlyVelocity = 0,
    OnlyAngularVelocity = 1,
    All = 2
}

public enum OnSerializeTransform
{
    OnlyPosition = 0,
    OnlyRotation = 1,
    OnlyScale = 2,
    PositionAndRotation = 3,
    All = 4
}

public enum PhotonLogLevel
{
    ErrorsOnly = 0,
    Informational = 1,
    Full = 2
}

public enum ServerConnection
{
    MasterServer = 0,
    GameServer = 1,
    NameServer = 2
}

public enum ViewSynchronization
{
    Off = 0,
    ReliableDeltaCompressed = 1,
    Unreliable = 2,
    UnreliableOnChange = 3
}
