/*
 * Serializable event data carrying the newly chosen depth unit, passed unchanged to the base
 * class.
 */
using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [RemoteEvent]
    [Serializable]
    public class UnitsDepthChangedEventArgs : PublishableEventArgs
    {
        public UnitsDepthChangedEventArgs(DepthUnits newUnits)
            : base(newUnits)
        {

        }
    }
}
