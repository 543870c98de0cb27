/*
 * Implemented by objects that are set up from a dictionary of named values.
 */
using System.Collections.Generic;

public interface IInitializeWithParams
{
    void Initialize(Dictionary<string, object> paramsDict);
}
