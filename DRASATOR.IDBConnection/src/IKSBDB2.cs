/*
 * Declares order retrieval that can use collected input parameters, exposed through
 * OrderInputParams, and a method that resets their contents.
 */
namespace DRASATOR.IDBConnection
{
	public interface IKSBDB2
	{
		IKSBOrderInput	OrderInputParams {get;}
		bool			CanCollectInput {get;}

		DBError GetOrder(bool bCollectInput,ref IKSBOrder Order);

		void ResetInputParameterContents();

		string GetCurrentOrderIdentification(string FormatString);
	}
}
