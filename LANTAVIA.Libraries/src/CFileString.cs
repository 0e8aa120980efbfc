/*
 * Holds one path string and derives information from it: ancestor directory prefixes by level,
 * single directory names, absolute or relative form, and whether the path exists on disk as a file
 * or directory. Every query reads the field m_Path, and after construction only AddSeparator,
 * AppPath and AppFolder write to it. PathName does the level work by locating backslash
 * separators, and DirName and FolderName trim its result down to the last name.
 */
using System;
using System.IO;


namespace LANTAVIA.Libraries
{
    public class CFileString
    {
        /// <summary>
        /// The path every member reads; an instance built with the default constructor starts with
        /// an empty string.
        /// </summary>
        string	m_Path	= string.Empty;


	    public CFileString() {}

	    public CFileString( string str ) 
        { 
            m_Path = str; 
        }

	    public CFileString( CFileString str )
        { 
            m_Path = str.Path; 
        }

	    public string Path
        {
            get
            {
                return m_Path;
            }
        }


	    /// <summary>
	    /// Removes one trailing DirectorySeparatorChar if present and returns the new string, e.g.
	    /// "C:\a\" gives "C:\a"; a second trailing separator is left in place.
	    /// </summary>
	    private string DelSeparator( string str )
        {
            string CutString = str;

            char separatorChar = System.IO.Path.DirectorySeparatorChar;
            if ( CutString.EndsWith( separatorChar.ToString() ) )
            {
                str = str.Remove( str.Length - 1, 1 );
            }

            return str;
        }


        protected CFileString NameOfType( string type )
        {

            return null;
        }

	    protected CFileString FileNameOfType( string type )
        {

            return null;
        }


	    protected void Split(CFileString dir, ref CFileString dirLeft, ref CFileString dirRight, bool delSeperator)
        {

        }

	    /// <summary>
	    /// True when the character at pos is a separator; pos equal to the path length yields
	    /// false, and a larger pos makes Substring throw.
	    /// </summary>
	    protected bool IsSeparator( int pos)
        {
            string PointString = m_Path.Substring( pos );
            char separatorChar = System.IO.Path.DirectorySeparatorChar;
            if ( PointString.StartsWith( separatorChar.ToString() ) )
            {
                return true;
            }

            return false;
        }
	    /// <summary>
	    /// Unlike DelSeparator, this changes m_Path itself and returns the updated value.
	    /// </summary>
	    protected string AddSeparator()
        {
            // If the Last Char of m_Path isn't a separator add one
            string PointString = m_Path;
            char separatorChar = System.IO.Path.DirectorySeparatorChar;
            if ( PointString.EndsWith( separatorChar.ToString() ) == false )
            {
                m_Path += System.IO.Path.DirectorySeparatorChar;
            }

            return m_Path;
        }
	    /// <summary>
	    /// Returns the trimmed path without changing m_Path.
	    /// </summary>
	    protected string DelSeparator()
        {
            return DelSeparator(m_Path);
        }


        public CFileString FileName()
        {

            return null;
        }

	    /// <summary>
	    /// Returns the prefix of m_Path up to and including the separator that ends level up,
	    /// counting from the deepest. For "C:\a\b\f.txt" there are 3 backslashes and the positions
	    /// are [7, 5, 3], so up 0 gives "C:\a\b\", up 1 gives "C:\a\" and up 2 gives "C:\".
	    /// </summary>
	    public string PathName( int up )
        { 
            string pathNam								= m_Path;
            int amount										= 0;
            // A trailing separator is removed so it is not counted as a level.
            pathNam = DelSeparator( pathNam );

            // First pass: the number of backslashes left after trimming a trailing separator is
            // the number of available levels.
            while ( pathNam.LastIndexOf( "\\" ) != -1 ) // Count the steps up to the last '\'
            {

                pathNam										 = pathNam.Remove( pathNam.LastIndexOf( "\\" ), 1 );
                amount++;
            }

            // -------------------------------------
            // Beginn: Calculate the length
            pathNam												= m_Path;
            pathNam = DelSeparator( pathNam );

            int[] positionen							= new int[ amount ];
            for ( int i = 0; i <= amount - 1; i++ )
            {
                // Removing each found backslash only shifts the characters after it, so every
                // stored position still indexes the untouched m_Path.
                positionen[ i ]								= pathNam.LastIndexOf( "\\" ) + 1;
                pathNam										= pathNam.Remove( pathNam.LastIndexOf( "\\" ), 1 );

            }

            // -------------------------------------
            // End: Calculate the length
            // Beginn: Substring
            if ( up > positionen.Length - 1 )
            {
                return "Es wurde kein Ergebnis zu Ihrer Eingabe gefunden.";
            }
            else
            {
                return m_Path.Substring( 0, positionen[ up ] );
            }

        }

	    /// <summary>
	    /// Takes the prefix from PathName, trims its separator and returns the part after the last
	    /// backslash: up 0 on "C:\a\b\f.txt" gives "b", and up 2 gives "C:". If PathName returns
	    /// its message, that text holds no backslash and comes back whole.
	    /// </summary>
	    public string DirName( int up )
        { 
            string dirName											= PathName( up );
            dirName = DelSeparator( dirName );
            return dirName.Substring( dirName.LastIndexOf( "\\" )+1 );
        }


	    public string FolderName( int up )
        {
            return DirName( up );
        }

        public string FileShortName()
        {
            return string.Empty;
        }

        public string FileType()
        {
            return string.Empty;
        }


	    public CFileString CsvName()
        {
            return NameOfType( @"csv" );
        }

	    public CFileString IniName()
        {
            return NameOfType( @"ini" );
        }


	    public bool IsUNC() 
        { 

            return false;
        }

	    public bool IsDrive() 
        { 

            return false;
        }

	    /// <summary>
	    /// True only when GetDirectoryName yields an empty string, as for a bare name like "f.txt";
	    /// any path with a directory part gives false.
	    /// </summary>
	    public bool IsFilename() 
        { 
            // GetDirectoryName returns null for a root such as "C:\\", which is not a file name.
            return "".Equals( System.IO.Path.GetDirectoryName( m_Path ) ) ? true : false;
        }

        public bool FileExists
        {
            get
            {
                return File.Exists( m_Path );
            }
        }

        public bool DirectoryExists()
        {
             return Directory.Exists( m_Path );
        }

	    public bool PathIsValid() 
        { 

            return false;
        }

	    public bool IsRelative() 
        { 
            // Absolute means at least three characters with ":\" at index 1, as in "C:\x"; "C:"
            // alone, "\x" and UNC paths all count as relative.
            return m_Path.Length >= 3 && m_Path.Substring( 1, 2 ).Equals( @":\" ) ? false : true;
        }


	    public bool IsAbsolute() 
        { 
            return ! IsRelative() ;
        }


	    public void Unix2Dos()
        {

        }

	    public void Dos2Unix()
        {

        }

	    public void Normalize()
        {

        }

	    public void GetSafePath()
        {

        }


	    public void MakeAbsolute()
        {

        }

	    public void MakeAbsolute(CFileString dirName)
        {

        }

	    public void MakeRelative(CFileString dirName)
        {

        }


	    public bool GetCurrentDir()
        { 
            return false;
        }


	    public bool SetCurrentDir()
        { 
            return false;
        }


	    /// <summary>
	    /// Replaces m_Path with the application folder and, if asked, appends a backslash.
	    /// </summary>
	    public void AppFolder(bool endSlash)
        {
            AppPath();
            if( endSlash )
            {
                m_Path += @"\";
            }
            
        }

	    public void AppPath()
        {
            // Sets m_Path to the directory of the file behind the executing assembly's first
            // module.
            m_Path = System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName );
        }

	    public void ExpandAppPath()
        {

        }


	    public void SystemPath()
        {

        }


	    public void WindowsPath()
        {

        }


	    public void SystemTempPath()
        {

        }

	    public void Temporary(System.String prefix, System.String directory)
        {

        }

	    public static CFileString operator + (CFileString string1, CFileString string2) 
        { 
            return null;
        }

	    public static CFileString operator + (CFileString string1, string string2)
        {
            return null;
        }

	    public static CFileString operator + (string string1, CFileString string2)
        {
            return null;
        }

    }
}
