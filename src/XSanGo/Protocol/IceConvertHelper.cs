/*
 * Converts Ice IntIntPair values into .NET key-value types; a null array gives an empty
 * dictionary.
 */
namespace XSanGo.Protocol
{
using com.XSanGo.Protocol;
using System.Collections.Generic;

 public class IceConvertHelper
 {
	public static KeyValuePair<int,int> ConvertIntIntPair(IntIntPair data) {
		return new KeyValuePair<int,int>(data.first,data.second);
	}

	public static Dictionary<int,int> ConvertIntIntPairs(IntIntPair[] data) {
		Dictionary<int,int> ret = new Dictionary<int,int>();
		if ( data != null ) {
			foreach ( IntIntPair pair in data ) {
				// Add throws ArgumentException when two pairs share a first value, so keys must be
				// unique here.
				ret.Add(pair.first,pair.second);
			}
		}
		return ret;
	}
	
	/// <summary>
	/// Repeated keys collect their second values as a comma-joined string in input order;
	/// (1,2),(1,3),(4,5) gives 1 to 2,3 and 4 to 5.
	/// </summary>
	public static Dictionary<int,string> ConvertIntIntPairsMulti(IntIntPair[] data) {
		Dictionary<int,string> ret = new Dictionary<int,string>();
		if (data != null) {
			foreach ( IntIntPair pair in data ) {
				if ( ret.ContainsKey(pair.first) ) {
					ret[pair.first] += "," + pair.second;
				}else {
					ret.Add(pair.first,pair.second.ToString());
				}
			}
		}
		return ret;
	}
 }
}
