/*
 * Names the custom alarm variants: shadow, push-on and survival-round kinds.
 */
namespace EastColonyProtocols.ALARM_TYPES
{
    public enum Alarm_Type
    {
        Shadow,
        Shadow_P1,
        Shadow_P2,
        PushOn,
        Survival_Rounds_1,
    }

}
