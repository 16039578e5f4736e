/*
 * Serializable event data carrying the newly chosen liquid volume unit, passed unchanged to the
 * base class.
 */
using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [RemoteEvent]
    [Serializable]
    public class UnitsLiquidVolumeChangedEventArgs : PublishableEventArgs
    {
        public UnitsLiquidVolumeChangedEventArgs(LiquidVolumeUnits newUnits)
            : base(newUnits)
        {

        }
    }
}
