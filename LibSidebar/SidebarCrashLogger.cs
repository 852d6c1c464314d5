/*
 * Writes crash details to an append-only text file in a CrashLogs folder beside the running
 * executable. Tile crashes are filed under the tile's name and version, and other crashes under
 * the exception's Source. Each entry starts with a separator line and a timestamp, then lists the
 * exception, its inner exception and the stack trace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;

namespace Applications.Sidebar
{
    public class SidebarCrashLogger
    {
        /// <summary>
        /// Returns false when either argument is null or when the folder or file cannot be opened.
        /// Errors while writing the entry are not caught; the writer is closed and the error
        /// propagates.
        /// </summary>
        public static bool WriteCrashLogTile(Exception e, TileInfo tile)
        {
            if (e != null && tile != null)
            {
                //Our own crash logs go to the exe directory
                string applicationDirectory = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;

                string logDirectory = applicationDirectory + "\\" + "CrashLogs";
                // A tile named Clock with Version 1.5 writes to "Clock - v1.5.log".
                string logFileName = tile.Name + " - v" + tile.Version.ToString() + ".log";

                StreamWriter logWriter;
                try
                {
                    if (!Directory.Exists(logDirectory))
                    {
                        Directory.CreateDirectory(logDirectory);
                    }

                    if (!File.Exists(logDirectory + "\\" + logFileName))
                    {
                        File.Create(logDirectory + "\\" + logFileName).Close();
                    }
                    // Opened in append mode, so entries pile up across crashes in the same file.
                    logWriter = new StreamWriter(logDirectory + "\\" + logFileName, true);
                }
                catch(IOException)
                {
                    return false;
                }
                catch(UnauthorizedAccessException)
                {
                    return false;
                }
                try
                {
                    logWriter.WriteLine("=====================================");
                    string logDateInfo = DateTime.Now.ToString() + " : ";
                    logWriter.WriteLine(logDateInfo + "Tile encountered an error");
                    writeException(logWriter, e);
                    logWriter.WriteLine("== InnerException ==");
                    // With no inner exception, writeException writes nothing and the heading
                    // stands alone.
                    writeException(logWriter, e.InnerException);
                    logWriter.WriteLine("== Stack Trace ==");
                    logWriter.WriteLine(e.StackTrace);
                    logWriter.Flush();
                }
                finally
                {
                    logWriter.Close();
                }
                return true;
            }
            return false;
        }

        public static bool WriteCrashLog(Exception e)
        {
            if (e != null)
            {
                //Our own crash logs go to the exe directory
                string applicationDirectory = Directory.GetParent(Assembly.GetEntryAssembly().Location).FullName;

                string logDirectory = applicationDirectory + "\\" + "CrashLogs";
                // Every exception with the same Source shares one file, e.g. Source "Clock" gives
                // "Clock.log".
                string logFileName = e.Source + ".log";

                StreamWriter logWriter;
                try
                {
                    if(!Directory.Exists(logDirectory))
                    {
                        Directory.CreateDirectory(logDirectory);
                    }

                    if(!File.Exists(logDirectory + "\\" + logFileName))
                    {
                        File.Create(logDirectory + "\\" + logFileName).Close();
                    }
                    logWriter = new StreamWriter(logDirectory + "\\" + logFileName, true);
                }
                catch(IOException)
                {
                    return false;
                }
                catch(UnauthorizedAccessException)
                {
                    return false;
                }
                try
                {
                    logWriter.WriteLine("=====================================");
                    string logDateInfo = DateTime.Now.ToString() + " : ";
                    logWriter.WriteLine(logDateInfo + "Tile encountered an error");
                    writeException(logWriter, e);
                    logWriter.WriteLine("== InnerException ==");
                    writeException(logWriter, e.InnerException);
                    logWriter.WriteLine("== Stack Trace ==");
                    logWriter.WriteLine(e.StackTrace);
                    logWriter.Flush();
                }
                finally
                {
                    logWriter.Close();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes four timestamped lines, each prefixed with the current time; a null exception
        /// writes nothing.
        /// </summary>
        private static void writeException(StreamWriter writer, Exception e)
        {
            if (e != null)
            {
                string logDateInfo = DateTime.Now.ToString() + " : ";
                writer.WriteLine(logDateInfo + "Source: " + e.Source);
                writer.WriteLine(logDateInfo + "Message: " + e.Message);
                writer.WriteLine(logDateInfo + "Error is of type: " + e.GetType().ToString());
                writer.WriteLine(logDateInfo + "TargetSite: " + e.TargetSite);
            }
        }
    }
}
