/*
 * Holds the measurement display formats as a typed DataSet of two tables. MeasurementFormats has
 * one row per measurement, keyed by MeasurementType, naming the DisplayFormatID selected for it.
 * DisplayFormat has one row per offered format, keyed by DisplayFormatID, with its name, its
 * measurement and its format strings. A measurement's current format is found by reading
 * SelectedDisplayFormatID from the first table and passing it to FindByDisplayFormatID on the
 * second.
 */
using System;
using System.Data;

namespace Torrimex.Navsuite.Data.GlobalData
{
  /// <summary>
  /// Typed DataSet of the measurement display formats: each measurement's selected display
  /// format, and the display formats offered for each measurement.
  /// </summary>
  public class SystemWideFormatDataset : DataSet
  {
    public SystemWideFormatDataset()
    {
      DataSetName = "SystemWideFormatDataset";
      Tables.Add(new MeasurementFormatsDataTable());
      Tables.Add(new DisplayFormatDataTable());
    }

    public MeasurementFormatsDataTable MeasurementFormats
    {
      // Both table properties look tables up by name, so they depend on the names given to each
      // table's base constructor.
      get { return (MeasurementFormatsDataTable)Tables["MeasurementFormats"]; }
    }

    public DisplayFormatDataTable DisplayFormat
    {
      get { return (DisplayFormatDataTable)Tables["DisplayFormat"]; }
    }

    public class MeasurementFormatsDataTable : DataTable
    {
      public MeasurementFormatsDataTable()
        : base("MeasurementFormats")
      {
        // CaseSensitive is left at its false default, so FindByMeasurementType matches keys
        // regardless of case.
        PrimaryKey = new DataColumn[] { Columns.Add("MeasurementType", typeof(string)) };
        Columns.Add("SelectedDisplayFormatID", typeof(int));
      }

      /// <summary>
      /// Gives null where no row has that measurement.
      /// </summary>
      public MeasurementFormatsRow FindByMeasurementType(string MeasurementType)
      {
        return (MeasurementFormatsRow)Rows.Find(MeasurementType);
      }

      protected override Type GetRowType()
      {
        return typeof(MeasurementFormatsRow);
      }

      protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
      {
        return new MeasurementFormatsRow(builder);
      }
    }

    public class DisplayFormatDataTable : DataTable
    {
      public DisplayFormatDataTable()
        : base("DisplayFormat")
      {
        // DisplayFormatID is the key, so each ID names at most one format across all measurements.
        PrimaryKey = new DataColumn[] { Columns.Add("DisplayFormatID", typeof(int)) };
        Columns.Add("Name", typeof(string));
        Columns.Add("MeasurementType", typeof(string));
        Columns.Add("FormatString", typeof(string));
        Columns.Add("RawFormatString", typeof(string));
      }

      /// <summary>
      /// Gives null for an ID that no format row has.
      /// </summary>
      public DisplayFormatRow FindByDisplayFormatID(int DisplayFormatID)
      {
        return (DisplayFormatRow)Rows.Find(DisplayFormatID);
      }

      protected override Type GetRowType()
      {
        return typeof(DisplayFormatRow);
      }

      protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
      {
        return new DisplayFormatRow(builder);
      }
    }

    public class MeasurementFormatsRow : DataRow
    {
      internal MeasurementFormatsRow(DataRowBuilder builder)
        : base(builder)
      {
      }

      public string MeasurementType
      {
        get { return (string)this["MeasurementType"]; }
      }

      public int SelectedDisplayFormatID
      {
        // Throws InvalidCastException when the cell is DBNull.
        get { return (int)this["SelectedDisplayFormatID"]; }
        set { this["SelectedDisplayFormatID"] = value; }
      }
    }

    public class DisplayFormatRow : DataRow
    {
      internal DisplayFormatRow(DataRowBuilder builder)
        : base(builder)
      {
      }

      public int DisplayFormatID
      {
        get { return (int)this["DisplayFormatID"]; }
      }

      public string FormatString
      {
        get { return (string)this["FormatString"]; }
      }

      public string RawFormatString
      {
        get { return (string)this["RawFormatString"]; }
      }

      /// <summary>
      /// Call this before reading FormatString, whose getter throws on DBNull;
      /// IsRawFormatStringNull pairs with RawFormatString the same way.
      /// </summary>
      public bool IsFormatStringNull()
      {
        return IsNull("FormatString");
      }

      public bool IsRawFormatStringNull()
      {
        return IsNull("RawFormatString");
      }
    }
  }
}
