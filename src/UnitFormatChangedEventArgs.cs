/*
 * Serializable event data carrying a measurement type and a display unit ID, both passed straight
 * to the base class.
 */
using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [RemoteEvent]
    [Serializable]
    public class UnitFormatChangedEventArgs : PublishableEventArgs
    {
        public UnitFormatChangedEventArgs(string measurementType, int displayUnitID)
            : base(measurementType, displayUnitID)
        {
        }
    }
}
