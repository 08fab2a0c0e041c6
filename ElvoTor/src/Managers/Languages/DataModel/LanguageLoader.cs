/*
 * Finds a language file by ID, reads it line by line and sorts each line into a kind through
 * GetLineInformation. From those lines it builds either the full grouped text table (LoadLanguage)
 * or just the ID and names (LoadHeader). Both public methods share the LanguageFileStream field:
 * they open it, the private reader for that call parses it, and their finally block closes it and
 * sets it back to null. Because the stream is a field, one instance runs one load at a time. Any
 * failure, a missing file included, reaches the caller wrapped in
 * LanguageManagerLanguageCannotBeLoadedException, with the first error kept as its inner
 * exception.
 */
using ElvoTor.Managers.Languages.Exceptions;
using ElvoTor.Managers.Languages.Exceptions.Base;
using ElvoTor.Managers.Languages.Types;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ElvoTor.Managers.Languages.DataModel
{
    /// <summary>
    /// Reads language files named ElvoTor.lang_&lt;id&gt;.cfg from the languages location into
    /// header or full text data.
    /// </summary>
    public class LanguageLoader
    {
        /// <summary>
        /// Fetched from the service locator on first use. It is only used on error paths, so a
        /// loader that never logs never asks for the service.
        /// </summary>
        private ILogManager LogManager
        {
            get
            {
                if (_LogManager == null)
                {
                    _LogManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return _LogManager;
            }
        }
        /// <summary>
        /// Set by the public load methods just before parsing and read by the private readers. It
        /// is closed and reset to null in their finally blocks.
        /// </summary>
        private FileStream LanguageFileStream;
        private ILocationManager _LocationManager;
        private ILogManager _LogManager;
        private readonly string c_LanguagePrefix = "ElvoTor.lang_";
        private readonly string c_LanguagePostfix = ".cfg";
        /// <summary>
        /// This field and the next hold the same text. This one is matched against a bare header
        /// line, and the next against the first part of the info line.
        /// </summary>
        private readonly string c_DataSpecial = "ELVOTORLANGUAGES";
        private readonly string c_ELVOTORLANGUAGES = "ELVOTORLANGUAGES";

        public LanguageLoader(ILocationManager locationManager)
        {
            _LocationManager = locationManager;
        }

        /// <summary>
        /// Returns every text in the file. A missing file, a broken format rule and an I/O error
        /// all come out as LanguageManagerLanguageCannotBeLoadedException.
        /// </summary>
        public LanguageFileInformation LoadLanguage(String idLanguage)
        {
            try
            {
                String languageFilePath = GetLanguagePath(idLanguage);

                if (!IsFileExists(languageFilePath))
                {
                    throw new LanguageManagerLanguageFileNotFoundException(idLanguage);
                }

                LanguageFileStream = new FileStream(languageFilePath, FileMode.Open, FileAccess.Read);

                return LoadLanguageFile(idLanguage);
            }
            catch (Exception ex)
            {
                throw new LanguageManagerLanguageCannotBeLoadedException(idLanguage, ex);
            }
            finally
            {
                // Runs even when parsing throws. The StreamReader built on this stream is never
                // disposed, so this close is what releases the file.
                if (LanguageFileStream != null)
                {
                    LanguageFileStream.Close();
                    LanguageFileStream = null;
                }
            }
        }

        /// <summary>
        /// Follows the same flow as LoadLanguage, but reading stops once both the header line and
        /// the info line have been seen, so the texts are never parsed.
        /// </summary>
        public LanguageHeaderInformation LoadHeader(String idLanguage)
        {
            try
            {
                String languageFilePath = GetLanguagePath(idLanguage);

                if (!IsFileExists(languageFilePath))
                {
                    throw new LanguageManagerLanguageFileNotFoundException(idLanguage);
                }

                LanguageFileStream = new FileStream(languageFilePath, FileMode.Open, FileAccess.Read);

                return LoadLanguageFileHeadOnly(idLanguage);
            }
            catch (Exception ex)
            {
                throw new LanguageManagerLanguageCannotBeLoadedException(idLanguage, ex);
            }
            finally
            {
                if (LanguageFileStream != null)
                {
                    LanguageFileStream.Close();
                    LanguageFileStream = null;
                }
            }
        }

        /// <summary>
        /// The ID is put into the file name as given, with no checks.
        /// </summary>
        private String GetLanguagePath(String idLanguage)
        {
            String languagesLocation = _LocationManager.GetLanguagesLocation();
            // Example: ID "en" gives "ElvoTor.lang_en.cfg".
            String fileName = c_LanguagePrefix + idLanguage + c_LanguagePostfix;

            return Path.Combine(languagesLocation, fileName);
        }

        private Boolean IsFileExists(String filePath)
        {
            if (!File.Exists(filePath)) { return false; }
            return true;
        }

        /// <summary>
        /// True when the text holds a space. Group names with a space are rejected this way.
        /// </summary>
        private Boolean IsSomethingFailed(String text)
        {
            Char space = ' ';
            if (text.Contains(space)) { return true; }
            return false;
        }

        /// <summary>
        /// Checks the trimmed line against each kind in turn: blank, comment, data header, info
        /// line, group, text. A line that matches none of them is Unknown. Only a four-part "--"
        /// line with a wrong first part makes this method throw.
        /// </summary>
        private LanguageLineInformation GetLineInformation(String txt)
        {
            LanguageLineInformation lineInformation = new LanguageLineInformation();

            if (String.IsNullOrEmpty(txt) || String.IsNullOrWhiteSpace(txt))
            {
                lineInformation.LineType = LanguageLineType.None;
                return lineInformation;
            }

            String textTrim = txt.Trim();

            // Any line starting with "//" after trimming is a comment, wherever it stands in the
            // file.
            if (textTrim.Length >= 2)
            {
                if (textTrim[0] == '/')
                {
                    if (textTrim[1] == '/')
                    {
                        lineInformation.LineType = LanguageLineType.Comments;
                        return lineInformation;
                    }
                }
            }

            if (textTrim.Length >= 2)
            {
                if (textTrim[0] == '-')
                {
                    if (textTrim[1] == '-')
                    {
                        // Example: "-- ELVOTORLANGUAGES" trims to the bare header name and gives
                        // DataHeader.
                        String headerTrim = textTrim.Substring(2).Trim();

                        // Is DATA header
                        if (headerTrim == c_DataSpecial)
                        {
                            lineInformation.LineType = LanguageLineType.DataHeader;
                            return lineInformation;
                        }

                        // Is DATA information
                        String[] splited = headerTrim.Split(':');

                        // Example: "--ELVOTORLANGUAGES:en:English:English" splits into four
                        // parts and gives ID "en". An empty part falls through and the line ends
                        // up Unknown.
                        if (splited.Length == 4)
                        {
                            // A four-part "--" line whose first part is not the header name
                            // throws. A "--" line with another number of parts goes on to the
                            // group and text checks, fails them and ends up Unknown.
                            if (splited[0].Trim() == c_ELVOTORLANGUAGES)
                            {
                                if (splited[1].Trim().Length > 0)
                                {
                                    if (splited[2].Trim().Length > 0)
                                    {
                                        if (splited[3].Trim().Length > 0)
                                        {
                                            lineInformation.LineType = LanguageLineType.DataInfo;
                                            lineInformation.DataLanguage = splited[1].Trim();
                                            lineInformation.DataLanguageName = splited[2].Trim();
                                            lineInformation.DataLanguageEnglishName = splited[3].Trim();

                                            return lineInformation;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                throw new LanguageManagerBaseException("The header name is not valid.", null);
                            }
                        }
                    }
                }
            }

            // Is a group
            if (textTrim.Length >= 1)
            {
                // Example: "@ Menu" gives group "Menu". "@Main Menu" holds a space, and a bare "@"
                // is empty, so both end up Unknown.
                if (textTrim[0] == '@')
                {
                    string groupTrim = textTrim.Substring(1).Trim();

                    if (groupTrim.Length >= 1)
                    {
                        if (!IsSomethingFailed(groupTrim))
                        {
                            lineInformation.LineType = LanguageLineType.Group;
                            lineInformation.Group = groupTrim;
                            return lineInformation;
                        }
                    }
                }
            }

            // Is a text
            if (textTrim.Length >= 1)
            {
                // Example: "#Open: Open file -- toolbar" gives ID "Open" and value "Open file",
                // because everything from the first "--" in the value is cut off. As a result, a
                // value cannot contain "--". The ID is the text before the first ':' and is not
                // trimmed, so "#Open :x" has a space in its ID and ends up Unknown.
                if (textTrim[0] == '#')
                {
                    String withoutHash = textTrim.Substring(1).Trim();

                    if (withoutHash.Length >= 3)
                    {
                        Int32 semiColon = withoutHash.IndexOf(':');

                        if (semiColon != -1)
                        {
                            String id = withoutHash.Substring(0, semiColon);

                            if (!id.Contains(' '))
                            {
                                String text = withoutHash.Substring(semiColon + 1).Trim();
                                Int32 commentSign = text.IndexOf("--");
                                if (commentSign != -1)
                                {
                                    text = text.Substring(0, commentSign).Trim();
                                }
                                if (text.Length > 0)
                                {
                                    lineInformation.LineType = LanguageLineType.Text;
                                    lineInformation.TextID = id;
                                    lineInformation.TextValue = text;

                                    return lineInformation;
                                }
                            }
                        }
                    }
                }
            }

            // Both readers skip Unknown lines silently.
            lineInformation.LineType = LanguageLineType.Unknown;
            return lineInformation;
        }

        /// <summary>
        /// Reads the whole file. DataHeader sets a flag, the first DataInfo fills the ID and names,
        /// a Group line becomes the current group, and each Text line is stored under the current
        /// group. The header line is only checked for presence after the loop, not for its
        /// position.
        /// </summary>
        private LanguageFileInformation LoadLanguageFile(String idLanguage)
        {
            LanguageFileInformation languageFile = new LanguageFileInformation();

            Boolean isDataHeader = false;
            Boolean isDataInformation = false;
            String lastGroup = "";

            StreamReader reader = new StreamReader(LanguageFileStream);
            String line = "";

            while ((line = reader.ReadLine()) != null)
            {
                LanguageLineInformation lineInformation = GetLineInformation(line);

                switch (lineInformation.LineType)
                {
                    case LanguageLineType.DataHeader:
                        isDataHeader = true;
                        break;
                    case LanguageLineType.DataInfo:
                        // A second info line anywhere in the file stops the load.
                        if (!isDataInformation)
                        {
                            isDataInformation = true;
                            languageFile.LanguageID = lineInformation.DataLanguage;
                            languageFile.LanguageName = lineInformation.DataLanguageName;
                            languageFile.LanguageEnglishName = lineInformation.DataLanguageEnglishName;
                        }
                        else
                        {
                            throw new LanguageManagerLanguageCannotBeLoadedException(idLanguage, "Language file data header declared more than once.", null);
                        }
                        break;
                    case LanguageLineType.Group:
                        lastGroup = lineInformation.Group;
                        break;
                    case LanguageLineType.Text:
                        // A text that comes before any group line stops the load.
                        if (String.IsNullOrEmpty(lastGroup))
                        {
                            throw new LanguageManagerLanguageCannotBeLoadedException(idLanguage, $"Text '{lineInformation.TextID} : {lineInformation.TextValue}' is not in a group! ", null);
                        }
                        AddTextToLanguageFile(lastGroup, lineInformation.TextID, lineInformation.TextValue, languageFile);
                        break;
                    default:
                        break;
                }
            }

            // The info line is not required here, so a file with only the header line loads with a
            // null ID and null names.
            if (!isDataHeader) 
            {
                LogManager.LogError("Language file should start with data header '--ELVOTORLANGUAGES'");
                throw new LanguageManagerLanguageCannotBeLoadedException(idLanguage, "Language file should start with data header '--ELVOTORLANGUAGES'", null); 
            }

            return languageFile;
        }

        /// <summary>
        /// Returns as soon as both the header line and the info line have been seen. Group and text
        /// lines are ignored, but a four-part "--" line with a wrong first part still throws inside
        /// GetLineInformation.
        /// </summary>
        private LanguageHeaderInformation LoadLanguageFileHeadOnly(String idLanguage)
        {
            LanguageHeaderInformation languageHeaderInformation = new LanguageHeaderInformation();

            Boolean isDataHeader = false;
            Boolean isDataInformation = false;

            StreamReader reader = new StreamReader(LanguageFileStream);
            String line = "";

            Boolean breakReading = false;

            // ReadLine runs before the flag is tested, so one more line is read after both lines
            // were found. That line is not parsed.
            while ((line = reader.ReadLine()) != null && !breakReading)
            {
                LanguageLineInformation lineInformation = GetLineInformation(line);

                switch (lineInformation.LineType)
                {
                    case LanguageLineType.DataHeader:
                        isDataHeader = true;
                        break;
                    case LanguageLineType.DataInfo:
                        if (!isDataInformation)
                        {
                            isDataInformation = true;
                            languageHeaderInformation.LanguageID = lineInformation.DataLanguage;
                            languageHeaderInformation.LanguageName = lineInformation.DataLanguageName;
                            languageHeaderInformation.LanguageEnglishName = lineInformation.DataLanguageEnglishName;
                        }
                        else
                        {
                            throw new LanguageManagerLanguageCannotBeLoadedException(idLanguage, "Language file data header declared more than once.", null);
                        }
                        break;
                    default:
                        break;
                }

                if (isDataHeader & isDataInformation)
                {
                    breakReading = true;
                }
            }

            // Unlike the full load, this failure is not logged here.
            if (!isDataHeader)
            {
                throw new LanguageManagerLanguageCannotBeLoadedException(idLanguage, "Language file should start with data header '--ELVOTORLANGUAGES'", null);
            }

            return languageHeaderInformation;
        }

        /// <summary>
        /// Keys are stored upper-cased, so group "Menu" and ID "Open" become "MENU" and "OPEN". A
        /// group that appears twice in the file adds to the same inner dictionary.
        /// </summary>
        private void AddTextToLanguageFile(String lastGroup, String textID, String value, LanguageFileInformation languageFile)
        {
            try
            {
                lastGroup = lastGroup.ToUpper();
                textID = textID.ToUpper();

                Dictionary<String, String> foundGroup = null;
                if (!languageFile.Texts.TryGetValue(lastGroup, out foundGroup))
                {
                    Dictionary<String, String> newGroup = new Dictionary<String, String>();
                    newGroup.Add(textID, value);
                    languageFile.Texts.Add(lastGroup, newGroup);
                    return;
                }

                // A duplicate ID in a group makes Add throw. IDs that differ only in case also
                // count as duplicates. The catch below logs the error and keeps the first value,
                // and loading goes on.
                foundGroup.Add(textID, value);
            }
            catch
            {
                LogManager.LogError("Cannot add text to language file: " + lastGroup + "." + textID);
            }
        }
    }
}
