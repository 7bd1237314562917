/*
 * Declares internal enums for which wheels drive a car and the unit used to express its speed.
 */
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    internal enum CarDriveType
    {
        FrontWheelDrive,
        RearWheelDrive,
        FourWheelDrive
    }


    internal enum SpeedType
    {
        MPH,
        KPH
    }

}
