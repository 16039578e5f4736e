/*
 * Serializable event data carrying the newly chosen pressure unit, passed unchanged to the base
 * class.
 */
using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [RemoteEvent]
    [Serializable]
    public class UnitsPressureChangedEventArgs : PublishableEventArgs
    {
        public UnitsPressureChangedEventArgs(PressureUnits newUnits)
            : base(newUnits)
        {

        }
    }
}
