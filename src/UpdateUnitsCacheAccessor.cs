/*
 * Records a newly selected display format for one measurement type in the shared format dataset.
 * The constructor stores the type and the format name and names the dataset it requires.
 * AccessCache then finds the format row that matches both, copies its ID into that type's
 * measurement row and returns the ID, or returns null when either row is missing.
 */
using System;
using Torrimex.Navsuite.DataCaching;
using Torrimex.Navsuite.Data.GlobalData;

namespace Torrimex.Navsuite.Common.UnitConversion
{
    [Serializable]
    public class UpdateUnitsCacheAccessor : BaseCacheAccessor
    {
        string _UnitType;
        string _UnitFormat;

        public UpdateUnitsCacheAccessor(string unitType, string unitFormat)
        {
            _UnitType = unitType;
            _UnitFormat = unitFormat;
            _RequiredDataSetName = "Torrimex.Navsuite.Data.GlobalData.SystemWideFormatDataset";
        }

        public override object AccessCache(System.Data.DataSet dataSet)
        {
            SystemWideFormatDataset systemWideDataSet = dataSet as SystemWideFormatDataset;
            // Quotes are doubled so that a name containing an apostrophe stays inside the
            // DataTable filter literal; for example, Deck's becomes Deck''s.
            System.Data.DataRow[] displayFormatRows = systemWideDataSet.DisplayFormat.Select("Name='" + EscapeFilterValue(this._UnitFormat) + "' AND MeasurementType='" + EscapeFilterValue(this._UnitType) + "'");
            if (displayFormatRows.Length > 0)
            {
                // When several rows match, only the first is used.
                SystemWideFormatDataset.DisplayFormatRow displayFormatRow = (SystemWideFormatDataset.DisplayFormatRow)displayFormatRows[0];
                SystemWideFormatDataset.MeasurementFormatsRow measurementFormatRow = systemWideDataSet.MeasurementFormats.FindByMeasurementType(this._UnitType);
                if (measurementFormatRow != null)
                {
                    measurementFormatRow.SelectedDisplayFormatID = displayFormatRow.DisplayFormatID;
                    return measurementFormatRow.SelectedDisplayFormatID;
                }
            }
            return null;
        }  

        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
