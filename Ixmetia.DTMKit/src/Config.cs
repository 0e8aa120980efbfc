namespace Ixmetia.DTMKit
{
	/// <summary>
	/// Contains the standard configuration for resource, icon and image retrieval.
	/// </summary>	
	public class Config
	{
		/// <summary>
		/// Contains the standard absolute path to the resources from current assembly.
		/// </summary>
        public static string DefaultResource
        {
            get
            {
                // The parts of the path are separated by '|'; here the assembly name is followed
                // by the resource name.
                return "Ixmetia.DTMKit|strings|";
            }
        }
		
		/// <summary>
		/// Contains the standard absolute path to the icons from current assembly.
		/// </summary>
        public static string DefaultIconResource
        {
            get
            {
                // Code that builds a full icon name appends to the trailing '|', so it must stay
                // at the end.
                return "Ixmetia.DTMKit|Controls.Icons|";
            }
        }

		/// <summary>
		/// Contains the standard absolute path to the images from current assembly.
		/// </summary>
        public static string DefaultImageResource
        {
            get
            {
                // Images and icons share this location, so both properties return the same text.
                return "Ixmetia.DTMKit|Controls.Icons|";
            }
        }
	}
}
