/*
 * Custom terminal command IDs; the explicit 100 fixes the restore command's number.
 */
namespace EastColonyProtocols.CustomData
{
    public enum CustomTermCommands
    {
        AlarmSequenceRestore = 100,
    }

}
