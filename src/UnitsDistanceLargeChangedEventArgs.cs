/*
 * Serializable event data carrying the newly chosen large-distance unit, passed unchanged to the
 * base class.
 */
using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [RemoteEvent]
    [Serializable]
    public class UnitsDistanceLargeChangedEventArgs : PublishableEventArgs
    {
        public UnitsDistanceLargeChangedEventArgs(DistanceUnitsLarge newUnits)
            : base(newUnits)
        {

        }
    }
}
