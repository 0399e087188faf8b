using System;
using Microsoft.Win32;

namespace Brilalia.ElectronicLabBook.Common.Utils
{
  public class FileAssociationHelper
  {
    public static string GetAssociationExePath(string FileType)
    {
      String AssociationExePath = String.Empty;

      try
      {
        // First find out what program is associated with this file type, by
        // opening the registry key HKEY_CLASSES_ROOT\{file type}\shell\open\command\
        using (RegistryKey fileExecute = Registry.ClassesRoot.OpenSubKey(FileType))
        if (fileExecute != null)
        {
          // If no valid key had been found, the empty string is returned.
          string executable = (string)fileExecute.GetValue("");
          if (executable != null) // Returns null if the key has not been found
          {
            using (RegistryKey exeKey = Registry.ClassesRoot.OpenSubKey(executable))
            if (exeKey != null) // Returns null if the key has not been found
            {
              using (RegistryKey commandKey = exeKey.OpenSubKey("shell\\open\\command"))
              if (commandKey != null) // Returns null if the key has not been found
              {
                AssociationExePath = (string)commandKey.GetValue("");
              }
            }
          }
        }
      }
      catch (Exception)
      {
        AssociationExePath = "";
      }
      return AssociationExePath;
    }

    /// <summary>
    /// The program of the open command registered for the file type (its arguments cut off), null when there is none
    /// </summary>
    public static string GetAssociatedProgramPath(string FileType)
    {
      string command = (GetAssociationExePath(FileType) ?? string.Empty).Trim().TrimStart('"');
      int end = command.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
      string path = end > 0 ? command.Substring(0, end + 4) : command;
      return path.Length == 0 || !System.IO.File.Exists(path) ? null : path;
    }
  }
}
