/*
 * Describes a set of input parameters with description and help text. Each parameter has names,
 * regular expressions, a selection list and its entered contents, and ContentsValid is read-only.
 */
namespace DRASATOR.IDBConnection
{
	public interface IKSBOrderInput
	{
		IKSBOrderInputParam[] InputParameter{get;set;}
		string Description{get;set;}
		string Help{get;set;}
	}

	public interface IKSBOrderInputParam
	{
		string ShortName {get;set;}
		string LongName {get;set;}
		string Description{get;set;}
		string[] RegularExpressions {get;set;}
		string Contents {get;set;}
		string[] Selection {get;set;}
		bool ContentsValid {get;}
	}
}
