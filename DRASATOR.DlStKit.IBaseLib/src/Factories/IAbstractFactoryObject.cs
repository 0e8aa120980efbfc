namespace DRASATOR.DlStKit.IBaseLib.Factories
{
	/// <summary>
	/// Summary of IAbstractFactoryObject.
	/// </summary>
	public interface IAbstractFactoryObject
	{
		/// <summary>
		/// The factory that made the object, used to release it.
		/// </summary>
		IAbstractFactory ParentFactory
		{
			get;
			set;
		}

		/// <summary>
		/// The wrapped object; callers cast it by Type.
		/// </summary>
		object BaseObject
		{
			get;
			set;
		}

		IAFOType Type
		{
			get;
			set;
		}
	} // interface IAbstractFactoryObject
} // namespace DRASATOR.DlStKit.IBaseLib.Factories
