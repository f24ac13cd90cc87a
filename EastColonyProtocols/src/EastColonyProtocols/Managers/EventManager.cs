/*
 * Holds a single shared static ushort field, CleanupManager, and nothing else.
 */
namespace EastColonyProtocols.Managers
{
    public static class EventManager
    {
        public static ushort CleanupManager;
    }
}
