/*
 * Serializable event data carrying the newly chosen speed unit, passed unchanged to the base
 * class.
 */
using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [RemoteEvent]
    [Serializable]
    public class UnitsSpeedChangedEventArgs : PublishableEventArgs
    {
        public UnitsSpeedChangedEventArgs(SpeedUnits newUnits)
            : base(newUnits)
        {

        }
    }
}
