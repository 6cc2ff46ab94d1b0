/*
 * Defines two integer-backed enums: GetValueEnum names seventeen values from 0 to 16, and
 * SetValueEnum names fourteen values from 0 to 13.
 */
namespace Shared.WebService
{
    public enum GetValueEnum
    {
        Temp =0,
        Leak1 = 1,
        Leak2 = 2,
        btnOnOff = 3,
        ValveHVS = 4,
        ValveGVS = 5,
        ValveHeating = 6,
        Light = 7,
        Outlet = 8,
        Door = 9,
        MeterKWt = 10,
        MeterHeating = 11,
        MeterWaterС =12,
        MeterWaterHot = 13,
        OffElectr = 14,
        OffWater = 15,
        Security = 16

    }
    public enum SetValueEnum
    {
        /// <summary>
        /// The values are explicit and not grouped in on/off pairs, for example OpenValveHVS is 1
        /// but CloseValveHVS is 5, so keep each number unchanged when members move.
        /// </summary>
        TurnOffAll = 0,
        OpenValveHVS = 1,
        TurnOnLight = 2,
        TurnOnOutlet = 3,
        TurnOnAlarm = 4,
        CloseValveHVS = 5,
        TurnOffLight = 6,
        TurnOffOutlet = 7,
        TurnOffAlarm = 8,
        TurnOnAll = 9,
        OpenValveGVS = 10,
        CloseValveGVS = 11,
        OpenValveWarm = 12,
        CloseValveWarm = 13
    }
}
