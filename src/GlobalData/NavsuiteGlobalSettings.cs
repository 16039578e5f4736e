/*
 * Holds system-wide settings as a typed DataSet with one table, GlobalSettings. Each row pairs a
 * unique SettingName key with a text SettingValue. FindBySettingName reaches a row through that
 * primary key.
 */
using System;
using System.Data;

namespace Torrimex.Navsuite.Data.GlobalData
{
  /// <summary>
  /// Typed DataSet of the system-wide settings, one text value per setting name.
  /// </summary>
  public class NavsuiteGlobalSettings : DataSet
  {
    public NavsuiteGlobalSettings()
    {
      DataSetName = "NavsuiteGlobalSettings";
      Tables.Add(new GlobalSettingsDataTable());
    }

    public GlobalSettingsDataTable GlobalSettings
    {
      // The lookup is by table name, so it depends on the name passed to the table's base
      // constructor.
      get { return (GlobalSettingsDataTable)Tables["GlobalSettings"]; }
    }

    public class GlobalSettingsDataTable : DataTable
    {
      public GlobalSettingsDataTable()
        : base("GlobalSettings")
      {
        // Columns.Add returns the new column, which becomes the primary key. This lets Rows.Find
        // work and refuses a second row with the same name.
        PrimaryKey = new DataColumn[] { Columns.Add("SettingName", typeof(string)) };
        Columns.Add("SettingValue", typeof(string));
      }

      public GlobalSettingsRow FindBySettingName(string SettingName)
      {
        return (GlobalSettingsRow)Rows.Find(SettingName);
      }

      protected override Type GetRowType()
      {
        return typeof(GlobalSettingsRow);
      }

      /// <summary>
      /// Together with GetRowType, this makes every new or loaded row a GlobalSettingsRow, which
      /// the cast in FindBySettingName relies on.
      /// </summary>
      protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
      {
        return new GlobalSettingsRow(builder);
      }
    }

    public class GlobalSettingsRow : DataRow
    {
      internal GlobalSettingsRow(DataRowBuilder builder)
        : base(builder)
      {
      }

      public string SettingValue
      {
        // Throws InvalidCastException when the value is DBNull.
        get { return (string)this["SettingValue"]; }
        set { this["SettingValue"] = value; }
      }
    }
  }
}
