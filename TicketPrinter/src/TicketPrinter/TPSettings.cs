/*
 * Holds printer choice, ticket text and print-progress values as static fields, and reads and
 * writes them as one XML file by passing the TPSettings type to NSSettings. The static constructor
 * loads the default file before any member is first used. Load and Save return true without
 * touching the file when running inside a web application.
 */
using System;
using System.IO.Ports;
using System.IO;
using AlbeDex;
using System.Web;

namespace TicketPrinter
{
  class TPSettings
  {
    public static int     PrinterInterface     = -1;
    public static string  PrinterName          = "";

    public static string  LastFileName         = "";
    public static int     LastSerialStartFrom  = 0;
    public static int     LastRowPrinted       = 0;
    public static long    FileTimeStamp        = DateTime.MinValue.Ticks;

    public static string  OVCompanyName;
    public static string  OVWebsite;
    public static string  OVTitle;
    public static string  OVTitle2;
    public static string  OVPrice;
    public static string  OVServiceCharge;
    public static string  OVLocation1;
    public static string  OVLocation2;
    public static string  OVVenue;
    public static string  OVAddress;
    public static string  OVNotes;
    public static int     LiveSerialNumber     = 100000;

    public static string  CurrentPort          = "Driver";
    public static bool    StubToTheLeft        = false;
    public static int     dpi                  = 0;

    static TPSettings()
    {
      // Unlike Load, this startup load makes no web-application check.
      NSSettings.Load( DefaultSavePath(), typeof( TPSettings ) );
    }

    public static string DefaultSavePath()
    {
      string name = "TPSettings.xml";
      string folderString = System.Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData );
      // GetDirectoryName yields the parent of ApplicationData, so for X:\A\Roaming the result is
      // X:\A\TPSettings.xml.
      string appDataFolder = Path.GetDirectoryName( folderString );
      string path = Path.Combine( appDataFolder, name );
      path = Path.GetFullPath( path );
      return path;
    }

    static public bool Load( string filePath )
    {
      if ( HttpRuntime.AppDomainAppId != null )
        return true; // no Load for web pages!

      // Only an empty string falls back to the default path; null is passed on unchanged.
      if ( filePath == "" )
        filePath = DefaultSavePath();

      return NSSettings.Load( filePath, typeof( TPSettings ) );
    }

    static public bool Save( string filePath )
    {
      if ( HttpRuntime.AppDomainAppId != null )
        return true; // no Save for web pages!

      if ( filePath == "" )
        filePath = DefaultSavePath();

      return NSSettings.Save( filePath, typeof( TPSettings ) );
    }

    static public bool Save()
    {
      return( Save( DefaultSavePath() ) );
    }
  }
}
