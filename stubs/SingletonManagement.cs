// Stand-in for the maker's singleton registry: records each singleton type's instantiation state.
using System;
using System.Collections.Generic;

namespace Torrimex.Navsuite.SingletonManagement
{
  public enum InstantiationState
  {
    Instantiating,
    Instantiated
  }

  public static class SingletonRegistry
  {
    private static readonly Dictionary<Type, InstantiationState> _States = new Dictionary<Type, InstantiationState>();

    public static void SetInstantiationState(Type singletonType, InstantiationState state)
    {
      lock (_States)
        _States[singletonType] = state;
    }
  }
}
