/// <summary>
/// Unsigned result codes for remote queries, with zero meaning no error.
/// </summary>
public enum RemoteErrorCodes : uint
{
    UnspecifiedError = 5u,
    VariantCodeNotAvailable = 4u,
    CommunicationFailed = 3u,
    VersionNotAvailable = 2u,
    DeviceIDNotAvailable = 1u,
    NoError = 0u,
}
