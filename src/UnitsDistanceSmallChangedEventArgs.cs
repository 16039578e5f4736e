/*
 * Serializable event data carrying the newly chosen small-distance unit, passed unchanged to the
 * base class.
 */
using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [RemoteEvent]
    [Serializable]
    public class UnitsDistanceSmallChangedEventArgs : PublishableEventArgs
    {
        public UnitsDistanceSmallChangedEventArgs(DistanceUnitsSmall newUnits)
            : base(newUnits)
        {

        }
    }
}
