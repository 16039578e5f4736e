// Stand-in for the maker's data cache: each typed DataSet is created on first request, filled
// from its data file (<type name>.xml beside the application) and shared from then on.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Torrimex.Navsuite.DataCaching
{
  public sealed class DataCache
  {
    public static readonly DataCache Instance = new DataCache();

    private readonly Dictionary<Type, DataSet> _DataSets = new Dictionary<Type, DataSet>();

    private DataCache()
    {
    }

    public DataSet GetDataSet(Type dataSetType)
    {
      lock (_DataSets)
      {
        DataSet dataSet;
        if (!_DataSets.TryGetValue(dataSetType, out dataSet))
        {
          dataSet = (DataSet)Activator.CreateInstance(dataSetType);
          dataSet.ReadXml(Path.Combine(AppContext.BaseDirectory, dataSetType.Name + ".xml"), XmlReadMode.IgnoreSchema);
          dataSet.AcceptChanges();
          _DataSets[dataSetType] = dataSet;
        }
        return dataSet;
      }
    }
  }

  /// <summary>
  /// Work done on a cached DataSet, which must be the one named by _RequiredDataSetName.
  /// </summary>
  [Serializable]
  public abstract class BaseCacheAccessor
  {
    protected string _RequiredDataSetName;

    public abstract object AccessCache(DataSet dataSet);
  }
}
