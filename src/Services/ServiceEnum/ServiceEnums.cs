namespace BorderlandsHexMultitool.Services.ServiceEnum
{
    public class ServiceEnums
    {
        public enum EUpdateService
        {
            PluginLoader,
            Autoexec,
            CommandInjector,
        }
    }
}
