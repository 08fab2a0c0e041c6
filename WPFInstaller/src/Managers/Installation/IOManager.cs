/*
 * Builds the installer's folder and file paths, copies a default connection file into the shared
 * data folder, and grants folder access rights. Every path builder passes through
 * EnsureEndingBackslash, so callers can append file names directly. The "Old" lookups read
 * LoggedUserPath, which must be set first to target a user other than the current one.
 */
using System;
using System.IO;
using System.Reflection;
namespace WPFInstaller.Managers.Installation;
public static class IOManager
{
 public const string K_DBConnectionFileName="DBConnection.xml";
 private const string LocalManagerFolderName="CLIQ Local Manager";
 private const string OldManagerFolderName="CLIQ Manager";
 private const string LogsFolderName="Logs";
 /// <summary>
 /// Empty means the "Old" lookups fall back to the running user's LocalApplicationData.
 /// </summary>
 public static string LoggedUserPath="";
 public static void DefaultDBConnectionFileToUsersApplicationDataFolder(string port)
 {
  // File.Copy does not create missing directories, so the target folder is made first; the copy
  // then overwrites any existing file.
  System.IO.Directory.CreateDirectory(Path.GetDirectoryName(DBConnectionLocation()));
  System.IO.File.Copy("\\\\127.0.0.1\\"+port+"\\DBConnection.xml",DBConnectionLocation(),true);
 }
 public static string GetLogsLocation()
 {
  // The folder is created on first request, so callers can write logs immediately.
  string logsPath=EnsureEndingBackslash(Path.Combine(UsersApplicationDataFolder(),"Logs"));
  EnsureDirectoryExists(logsPath);
  return logsPath;
 }
 public static bool ExistsDBConnectionFile()
 {
  return File.Exists(DBConnectionLocation());
 }
 public static string ExecutingAssemblyLocation()
 {
  return EnsureEndingBackslash(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
 }
 public static string DBConnectionLocation()
 {
  return Path.Combine(UsersApplicationDataFolder(),"DBConnection.xml");
 }
 public static string EnsureEndingBackslash(string path)
 {
  // A null path throws here; "C:\A" becomes "C:\A\", while "C:\A\" is returned unchanged.
  if(!path.EndsWith("\\"))
  {
   path+="\\";
  }
  return path;
 }
 public static string UsersApplicationDataFolder()
 {
  // CommonApplicationData is shared by all users, unlike the per-user folders used by the "Old"
  // lookups.
  return EnsureEndingBackslash(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),"CLIQ Local Manager"));
 }
 public static string OldUsersApplicationDataFolder()
 {
  if(LoggedUserPath!="")
  {
   return EnsureEndingBackslash(Path.Combine(LoggedUserPath,"CLIQ Manager"));
  }
  return EnsureEndingBackslash(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"CLIQ Manager"));
 }
 public static string OldUsersApplicationDataFolder2()
 {
  if(LoggedUserPath!="")
  {
   return EnsureEndingBackslash(Path.Combine(LoggedUserPath,"CLIQ Local Manager"));
  }
  return EnsureEndingBackslash(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"CLIQ Local Manager"));
 }
 public static bool SetFoldeRrights(string path)
 {
  System.Security.AccessControl.FileSystemRights fileSystemRights=System.Security.AccessControl.FileSystemRights.FullControl;
  System.Security.Principal.SecurityIdentifier identity=new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid,null);
  // This first rule covers only the directory itself.
  System.Security.AccessControl.FileSystemAccessRule item=new System.Security.AccessControl.FileSystemAccessRule(identity,fileSystemRights,System.Security.AccessControl.InheritanceFlags.None,System.Security.AccessControl.PropagationFlags.NoPropagateInherit,System.Security.AccessControl.AccessControlType.Allow);
  System.IO.DirectoryInfo directoryInfo=new System.IO.DirectoryInfo(path);
  System.Security.AccessControl.DirectorySecurity directorySecurity=directoryInfo.GetAccessControl(System.Security.AccessControl.AccessControlSections.Access);
  bool modified=false;
  // Set replaces existing Allow entries for the world SID; if nothing changed, the method returns
  // false and writes nothing.
  directorySecurity.ModifyAccessRule(System.Security.AccessControl.AccessControlModification.Set,item,out modified);
  if(!modified)
  {
   return false;
  }
  System.Security.AccessControl.InheritanceFlags inheritanceFlags=System.Security.AccessControl.InheritanceFlags.ContainerInherit|System.Security.AccessControl.InheritanceFlags.ObjectInherit;
  // InheritOnly makes this rule apply to child folders and files, not to the directory.
  item=new System.Security.AccessControl.FileSystemAccessRule(identity,fileSystemRights,inheritanceFlags,System.Security.AccessControl.PropagationFlags.InheritOnly,System.Security.AccessControl.AccessControlType.Allow);
  modified=false;
  directorySecurity.ModifyAccessRule(System.Security.AccessControl.AccessControlModification.Add,item,out modified);
  if(!modified)
  {
   return false;
  }
  // The ACL changes are saved only here, so an early false return leaves the directory as it was.
  directoryInfo.SetAccessControl(directorySecurity);
  return true;
 }
 private static void EnsureDirectoryExists(string path)
 {
  if(!Directory.Exists(path))
  {
   System.IO.Directory.CreateDirectory(path);
  }
 }
}
