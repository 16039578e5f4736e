using System;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    /// <summary>
    /// This Event is not a remote event should not be sent via the web server!
    /// This should only be used locally within the app.
    /// 
    /// When another app publishes the general UnitFormatChangedEventArgs they may include "format" sub strings
    /// specific to the other apps data model. This would break conversion if those strings were forwarded into
    /// another app ( ie think IFormatAssignables.DefaultFormatString ). As such, this event is not published
    /// remotely, and if you need the remote compatiable event, please use UnitFormatChangedEventArgs!
    /// </summary>
    [Serializable]
    public class LocalUnitFormatChangedEventArgs : PublishableEventArgs
    {
        /// <summary>
        /// Carries only the measurement type, not the format, so receivers re-read their own format
        /// instead of applying another app's format substrings. There is no RemoteEvent attribute.
        /// </summary>
        public LocalUnitFormatChangedEventArgs(string measurementType)
            : base(measurementType)
        {

        }
    }
}
