/*
 * Holds the state of one enumeration item, keyed by the ordinal ref that VisibilityManager uses to
 * find the item's own read dependencies.
 */
namespace DRASATOR.BusinessModel.Parameter.States
{
  using System;

  [Serializable]
  public class EnumerationItemState : State
  {
    public EnumerationItemState(string enumerationItemOrdinalRef)
    {
      if (enumerationItemOrdinalRef == null)
      {
        throw new ArgumentNullException("enumerationItemOrdinalRef");
      }
      if (String.IsNullOrEmpty(enumerationItemOrdinalRef))
      {
        throw new ArgumentException("enumerationItemOrdinalRef");
      }

      EnumerationItemOrdinalRef = enumerationItemOrdinalRef;
      // Items start visible until a visibility pass decides otherwise.
      Visible = true;
    }

    public string EnumerationItemOrdinalRef
    {
      get;
      private set;
    }
  }
}
