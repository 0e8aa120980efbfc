/*
 * Wraps an access level from the remote kit's AccessRights enum so it can be compared and checked
 * as an IAccessRights, and converts it to and from the FDT access-rights structure. The comparison
 * operators, Equals and Check all treat None and Everybody as one level, while other levels are
 * ordered by the enum's numeric value. FromFdtRights and ToFdtRights map between the enum and the
 * FDT flags plus user level, and some levels come back as a different value after a round trip.
 */
using System;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.FDT;
using AccessRights = Ixmetia.IDTMKitRemote.AccessRights;
using FdtAccessRights = Ixmetia.DTMKit.FDT.AccessRights;

namespace DRASATOR.DTMLib.Parameter
{
    public class DRASATORAccessRights : IAccessRights
    {
        public DRASATORAccessRights(AccessRights accessLevel)
        {
            this.AccessLevel = accessLevel;
        }

        /// <summary>
        /// Set by the constructor and replaced by FromFdtRights; the private setter leaves no other
        /// way to change it.
        /// </summary>
        public AccessRights AccessLevel { get; private set; }

        /// <summary>
        /// Defined through == so that both operators stay consistent, including the null handling
        /// in ==.
        /// </summary>
        public static bool operator !=(DRASATORAccessRights left, DRASATORAccessRights right)
        {
            return !(left == right);
        }

        /// <summary>
        /// A null left is below any non-null right, and a non-null left is never below null. When
        /// both levels are None or Everybody they count as equal, so neither is less; otherwise the
        /// enum's numeric order decides.
        /// </summary>
        public static bool operator <(DRASATORAccessRights left, DRASATORAccessRights right)
        {
            if (left == null && right != null)
            {
                return true;
            }

            if (left != null && right == null)
            {
                return false;
            }

            if (IsNoneOrEverybody(left.AccessLevel) && IsNoneOrEverybody(right.AccessLevel))
            {
                return false;
            }

            return left.AccessLevel < right.AccessLevel;
        }

        /// <summary>
        /// Combines == with &lt;, so None and Everybody are &lt;= each other through the equality
        /// branch.
        /// </summary>
        public static bool operator <=(DRASATORAccessRights a, DRASATORAccessRights b)
        {
            return a == b || a < b;
        }

        /// <summary>
        /// ReferenceEquals avoids recursing into this operator. Two nulls are equal, a null left
        /// with a non-null right is not, and otherwise Equals decides, which gives false for a null
        /// right.
        /// </summary>
        public static bool operator ==(DRASATORAccessRights left, DRASATORAccessRights right)
        {
            if (object.ReferenceEquals(left, null))
            {
                if (object.ReferenceEquals(right, null))
                {
                    return true;
                }

                return false;
            }

            return left.Equals(right);
        }

        /// <summary>
        /// Mirrors &lt;: non-null is above null, the None and Everybody pair is not ordered, and
        /// otherwise numeric order decides.
        /// </summary>
        public static bool operator >(DRASATORAccessRights left, DRASATORAccessRights right)
        {
            if (left == null && right != null)
            {
                return false;
            }

            if (left != null && right == null)
            {
                return true;
            }

            if (IsNoneOrEverybody(left.AccessLevel) && IsNoneOrEverybody(right.AccessLevel))
            {
                return false;
            }

            return left.AccessLevel > right.AccessLevel;
        }

        public static bool operator >=(DRASATORAccessRights a, DRASATORAccessRights b)
        {
            return a == b || a > b;
        }

        /// <summary>
        /// Returns true when the given rights reach at least this level. An argument of another
        /// IAccessRights type throws instead of returning false.
        /// </summary>
        public bool Check(IAccessRights rights)
        {
            DRASATORAccessRights drasatorRights = rights as DRASATORAccessRights;

            if (drasatorRights == null)
            {
                throw new ArgumentException("The specified rights are no drasator access rights.");
            }

            // If both sides are None or Everybody the check passes, whatever their numeric values
            // are.
            if (drasatorRights.AccessLevel == AccessRights.Everybody || drasatorRights.AccessLevel == AccessRights.None)
            {
                if (this.AccessLevel == AccessRights.Everybody || this.AccessLevel == AccessRights.None)
                {
                    return true;
                }
            }

            // Compares raw enum values, not the class operators.
            return drasatorRights.AccessLevel >= this.AccessLevel;
        }

        /// <summary>
        /// The new instance has its own level, so a later FromFdtRights on one does not change the
        /// other.
        /// </summary>
        public IAccessRights Copy()
        {
            return new DRASATORAccessRights(this.AccessLevel);
        }

        public override bool Equals(object obj)
        {
            DRASATORAccessRights drasatorRights = obj as DRASATORAccessRights;

            if (drasatorRights != null)
            {
                if (this.AccessLevel == drasatorRights.AccessLevel)
                {
                    return true;
                }
                else
                {
                    // Different levels are still equal when both are None or Everybody; null or
                    // another type gives false.
                    return IsNoneOrEverybody(this.AccessLevel) && IsNoneOrEverybody(drasatorRights.AccessLevel);
                }
            }

            return false;
        }

        public void FromFdtRights(FdtAccessRights fdtRights)
        {
            // Resetting first means that an FDT combination matching no branch does not keep the
            // previous level. For example, Administrator true, OEMService false and
            // PlanningEngineer yield Admin.
            this.AccessLevel = AccessRights.None;
            // At most one of these three conditions can hold, so their order does not matter. Any
            // other combination, such as OEM service without administrator or a user level other
            // than PlanningEngineer, leaves the level at None.
            if (fdtRights.Administrator && fdtRights.OEMService && fdtRights.UserLevel == UserLevel.PlanningEngineer)
            {
                this.AccessLevel = AccessRights.OEMService;
            }
            if (fdtRights.Administrator && !fdtRights.OEMService && fdtRights.UserLevel == UserLevel.PlanningEngineer)
            {
                this.AccessLevel = AccessRights.Admin;
            }
            if (!fdtRights.Administrator && !fdtRights.OEMService && fdtRights.UserLevel == UserLevel.PlanningEngineer)
            {
                this.AccessLevel = AccessRights.User;
            }
        }

        public AccessRights GetAccessLevel()
        {
            return this.AccessLevel;
        }

        public override int GetHashCode()
        {
            return 1779594691 + this.AccessLevel.GetHashCode();
        }

        public FdtAccessRights ToFdtRights()
        {
            // Admin becomes Administrator true, OEMService false and PlanningEngineer, which
            // FromFdtRights maps back to Admin.
            FdtAccessRights rights = new FdtAccessRights();
            switch (this.AccessLevel)
            {
                case AccessRights.User:
                    rights.OEMService = false;
                    rights.Administrator = false;
                    rights.UserLevel = UserLevel.PlanningEngineer;
                    break;
                case AccessRights.Admin:
                    rights.OEMService = false;
                    rights.Administrator = true;
                    rights.UserLevel = UserLevel.PlanningEngineer;
                    break;
                // Both levels get the same flags, so FromFdtRights turns either one back into
                // OEMService.
                case AccessRights.OEMService:
                case AccessRights.Siemens:
                    rights.OEMService = true;
                    rights.Administrator = true;
                    rights.UserLevel = UserLevel.PlanningEngineer;
                    break;
                // None, Everybody and any other value become Observer with no flags, which
                // FromFdtRights maps to None.
                default:
                    rights.OEMService = false;
                    rights.Administrator = false;
                    rights.UserLevel = UserLevel.Observer;
                    break;
            }

            return rights;
        }

        private static bool IsNoneOrEverybody(AccessRights accessrights)
        {
            return accessrights == AccessRights.Everybody || accessrights == AccessRights.None;
        }
    }
}
