/*
 * Plain data holder for a key string tied to an order number, position number and config ID, plus
 * a numeric factor; IKSBOrderVKeys returns arrays of it. Each property reads and writes its field
 * directly, with no checks.
 */
namespace DRASATOR.IDBConnection
{
	/// <summary>
	/// Summary description for OrderVKey.
	/// </summary>
	public class OrderVKey
	{
		/// <summary>
		/// Fields are protected, so subclasses can reach them directly, and the strings start empty
		/// rather than null.
		/// </summary>
		protected string mOrderNumber="";
		protected string mPositionNumber="";
		protected int mConfigID=0;
		protected string mVKey="";
		/// <summary>
		/// Starts at 1, while ConfigID starts at 0.
		/// </summary>
		protected double mFactor=1;

		public string OrderNumber
		{
			get
			{
				return mOrderNumber;
			}
			set
			{
				mOrderNumber=value;
			}
		}
		public string PositionNumber
		{
			get
			{
				return mPositionNumber;
			}
			set
			{
				mPositionNumber=value;
			}
		}

		public int ConfigID
		{
			get
			{
				return mConfigID;
			}
			set
			{
				mConfigID=value;
			}
		}

		public string VKey
		{
			get
			{
				return mVKey;
			}
			set
			{
				mVKey=value;
			}
		}

		public double Factor
		{
			get
			{
				return mFactor;
			}
			set
			{
				mFactor=value;
			}
		}

		public OrderVKey()
		{
		}
	}
}
