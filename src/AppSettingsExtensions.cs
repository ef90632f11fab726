/*
 * Builds a new chat settings object from the realtime app settings, copying the shared fields one
 * to one. Region and server become null when best region or the default name server is chosen, and
 * Port is narrowed to ushort, so only 0 to 65535 carries over unchanged.
 */
using Photon.Chat;
using Photon.Realtime;


/// <summary>
/// Some extensions for used Photon classes to convert between Server and ChatServer.
/// </summary>
public static class AppSettingsExtensions
{
    public static ChatAppSettings GetChatSettings(this AppSettings appSettings)
    {
        return new ChatAppSettings()
        {
            AppIdChat = appSettings.AppIdChat,
            AppVersion = appSettings.AppVersion,
            FixedRegion = appSettings.IsBestRegion ? null : appSettings.FixedRegion,
            NetworkLogging = appSettings.NetworkLogging,
            Protocol = appSettings.Protocol,
            EnableProtocolFallback = appSettings.EnableProtocolFallback,
            Server = appSettings.IsDefaultNameServer ? null : appSettings.Server,
            Port = (ushort)appSettings.Port,
        };
    }
}
