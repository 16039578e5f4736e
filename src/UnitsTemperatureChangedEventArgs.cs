/*
 * Serializable event data carrying the newly chosen temperature unit, passed unchanged to the base
 * class.
 */
using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [RemoteEvent]
    [Serializable]
    public class UnitsTemperatureChangedEventArgs : PublishableEventArgs
    {
        public UnitsTemperatureChangedEventArgs(TemperatureUnits newUnits)
            : base(newUnits)
        {

        }
    }
}
