using System;

namespace ExpressionEvaluation
{
  public class AdditionalFunctionEventArgs : EventArgs
  {
    private object[] _parameters;
    private object _return;
    private string _name = string.Empty;

    public AdditionalFunctionEventArgs(string name, object[] parameters)
    {
      _name = name;
      _parameters = parameters;
    }

    /// <summary>
    /// The name of the method being requested
    /// </summary>
    public string Name
    {
      get { return _name; }
    }

    /// <summary>
    /// This is the return value for the method call.  
    /// </summary>
    public object ReturnValue
    {
      get { return _return; }
      set { _return = value; }
    }

    /// <summary>
    /// Returns the list of parameters being passed to the function.
    /// This is a clone of the array, so feel free to change to your hearts content as it won't effect the calling method.
    /// </summary>
    public object[] GetParameters()
    {
      // Null parameters stay null rather than becoming an empty array.
      if (_parameters == null)
      {
        return null;
      }

      // Only the array is new; the objects in it are shared, so changes to them reach the caller.
      object[] o = new object[_parameters.Length];
      Array.Copy(_parameters, o, o.Length);
      return o;
    }
  }
}
