/*
 * Static helpers shared by the sync code: they reshape date strings by fixed character positions,
 * flag impossible dates, look up and merge XML elements, merge dictionaries and append timestamped
 * lines to log files under c:\xmodem. The date helpers do nothing beyond Substring and integer
 * conversion, so each layout they accept is fixed by the string's length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Collections;

namespace WelroTro.Controller
{
    public static class Tools
    {
        /// <summary>
        /// Only a 25-character value laid out as yyyy-MM-ddTHH:mm:ss+hh:mm is changed. It becomes
        /// dd/MM/yyyy, or yyyy-MM-dd when shouldSlashFormat is false, and any other length comes
        /// back as given.
        /// </summary>
        public static string formatDate(String date, Boolean shouldSlashFormat = true)
        {
            if (date.Length != 25) return date;
            if (shouldSlashFormat) return date.Substring(8, 2) + "/" + date.Substring(5, 2) + "/" + date.Substring(0, 4);
            else return date.Substring(0,10);
        }

        public static string formatDateEtranger(String date)
        {
            // A six-digit yyMMdd value becomes dd/MM/yyyy.
            if (date.Length == 6) // from mobile 080541
            {
                // The century is 20 when yy is at most the current year's last two digits, else
                // 19; with the current two-digit year below 99, an input starting 99 gets 1999.
                // int.Parse throws on non-digits.
                if (int.Parse(date.Substring(0, 2)) <= DateTime.Now.Year % 100) // from mobile 080541
                    return date.Substring(4, 2) + "/" + date.Substring(2, 2) + "/20" + date.Substring(0, 2);
                else
                    return date.Substring(4, 2) + "/" + date.Substring(2, 2) + "/19" + date.Substring(0, 2);
            }
            else if (date.Length == 10) // VSDEL1
                return date.Substring(8, 2) + date.Substring(3, 2) + date.Substring(0, 2);
            // A ten-character dd/MM/yyyy value was turned into yyMMdd above, taking year digits 8
            // to 9, month 3 to 4 and day 0 to 1 with no separators; every other length is returned
            // unchanged.
            return date;
        }

        public static string formatHour(String hour)
        {
            // Same 25-character layout as formatDate; characters 11 to 18 give HH:mm:ss.
            if (hour.Length != 25) return hour;
            return hour.Substring(11, 8);
        }

        public static XElement mergeXML(XElement main, XElement second)
        {
            // main is changed in place and also returned, so the result is the same object as
            // main.
            main.Add(second.Elements());
            return main;
        }

        public static string getElementValue(XElement element, string name)
        {
            // Returns the text of the first child with that name, or an empty string when there is
            // none.
            return (element.Element(name) != null) ? element.Element(name).Value : "";
        }

        public static XElement findElementByName(XElement list, string name)
        {
            // Matches on the element's tag name through the special Name key of findElement, not
            // on a child called Name.
            return findElement(list, new Dictionary<string, string>()
            {
                {"Name", name},
            });
        }

        /// <summary>
        /// Récupère le xelement dont les champs donnés en paramètres correspondent à la valeur données:
        /// </summary>
        /// <param name="list">Liste à parcourir</param>
        /// <param name="primaryKeys">Dictionnaire de <NomChamp,Valeur></param>
        public static XElement findElement(XElement list, Dictionary<string, string> primaryKeys)
        {
            // An empty key set returns null rather than matching the first element.
            if (!(primaryKeys.Count() > 0))
                return null;
            bool found;

            foreach (XElement e in list.Elements())
            {
                found = true;

                // The key Name is compared with the tag name of each direct child, and every other
                // key must name a child element whose text equals the value exactly. So {Name:
                // Vehicule, Veh3: X} returns the first Vehicule child whose Veh3 text is X, or
                // null.
                if (primaryKeys.ContainsKey("Name") && e.Name != primaryKeys["Name"])
                    continue;

                foreach (string key in primaryKeys.Keys)
                {
                    if (key == "Name") continue;
                    XElement checkValue = e.Element(key);
                    if (checkValue == null)
                    {
                        found = false;
                        break;
                    }
                    if (checkValue.Value != primaryKeys[key])
                    {
                        found = false;
                        break;
                    }
                }
                if (!found) continue;
                return e;
            }
            return null;
        }

        public static bool isDateEtrangere(string date)
        {
            // Returns true only when a ten-character string parses as a date that cannot exist.
            // The dd/MM/yyyy positions are tried first and the yyyy-MM-dd positions if that
            // conversion throws; false comes back when neither parses or the date is valid.
            if (date.Length != 10)
                return false;
            int year = 0, month = 0, day = 0;
            try
            {
                year = Convert.ToInt32(date.Substring(6, 4));
                month = Convert.ToInt32(date.Substring(3, 2));
                day = Convert.ToInt32(date.Substring(0, 2));
            }
            catch (Exception)
            {
                try
                {
                    year = Convert.ToInt32(date.Substring(0, 4));
                    month = Convert.ToInt32(date.Substring(5, 2));
                    day = Convert.ToInt32(date.Substring(8, 2));
                }
                catch (Exception)
                {
                    return false;
                }
            }

            // A month of 0 or above 12 is caught here, before GetMaxDayInMonth would return 0 for
            // it.
            if (month > 12 || month == 0)
                return true;
            if (day > GetMaxDayInMonth(month, year) || day == 0)
                return true;
            return false;
        }

        public static bool IsBissextile(int year)
        {
            // Gregorian rule: 1996 and 2000 are leap years, 1900 is not.
            if (year % 4 == 0)
            {
                if (year % 100 != 0)
                    return true;

                if (year % 400 == 0)
                    return true;
                return false;
            }
            return false;
        }

        public static int GetMaxDayInMonth(int month, int year)
        {
            switch (month)
            {
                case 1:
                    return 31;
                case 2:
                    if (IsBissextile(year))
                        return 29;
                    return 28;
                case 3:
                    return 31;
                case 4:
                    return 30;
                case 5:
                    return 31;
                case 6:
                    return 30;
                case 7:
                    return 31;
                case 8:
                    return 31;
                case 9:
                    return 30;
                case 10:
                    return 31;
                case 11:
                    return 30;
                case 12:
                    return 31;
            }
            return 0;
        }

        /// <summary>
        /// Builds a new T, copying me first and then each of others in order, so later dictionaries
        /// overwrite earlier values: {a:1} merged with {a:2, b:3} gives {a:2, b:3}, and me is left
        /// unchanged.
        /// </summary>
        public static T MergeLeft<T, K, V>(this T me, params IDictionary<K, V>[] others)
            where T : IDictionary<K, V>, new()
        {
            T res = new T();
            List<IDictionary<K, V>> list = new List<IDictionary<K, V>>();
            list.Add(me);
            foreach (var item in list.Concat(others))
            {
                foreach (var kvp in item)
                {
                    res[kvp.Key] = kvp.Value;
                }
            }
            return res;
        }

        public static Dictionary<string, string> MergeStringDictionary(Dictionary<string, string> dic1, Dictionary<string, string> dic2)
        {
            return dic1.MergeLeft(dic2);
        }

        public static void JournalisationDebug(string NameClasse, string NameFonction, string NameDesignation, string texte)
        {
            string logFile = "c:\\xmodem\\errorjournaldebug.txt";
            if (!System.IO.File.Exists(logFile))
            {
                System.IO.File.WriteAllText(logFile, DateTime.Now.ToString("ddMMyyyyHHmmssfff")
                    + " ; " + "Classe : " + NameClasse
                    + " ; " + "Fonction : " + NameFonction
                    + " ; " + "Designation : " + NameDesignation
                    + " ; " + "Texte : " + texte
                    + "\n");
            }
            else
            {
                using (StreamWriter w = new StreamWriter(logFile, true))
                {
                    w.WriteLine(DateTime.Now.ToString("ddMMyyyyHHmmssfff")
                        + " ; " + "Classe : " + NameClasse
                        + " ; " + "Fonction : " + NameFonction
                        + " ; " + "Designation : " + NameDesignation
                        + " ; " + "Texte : " + texte
                        + "\n");
                }
            }
        }

        /// <summary>
        /// designation picks the message; unknown values fall to the general message, and
        /// champErrone is used only by the second case.
        /// </summary>
        public static void JournalErreurSync(string NameTable, string designation, string valeur, string champErrone = "")
        {
            string logFile = "c:\\xmodem\\errorjournalsync.txt";
            string texte = "";
            switch (designation)
            {
                case "GetOnlyValidElementsPrimKey":
                    texte = "L'élément " + valeur + " de la table " + NameTable + " n'a pas pu être synchronisé pour manque d'informations";
                    break;
                case "GetOnlyValidElementsChampsErrone":
                    texte = "L'élément " + valeur + " de la table " + NameTable + " n'a pas pu être synchronisé car " + champErrone + " est erroné(e)";
                    break;
                default:
                    texte = "Erreur de synchronisation générale pour " + NameTable + " : " + valeur;
                    break;
            }

            if (!System.IO.File.Exists(logFile))
            {
                System.IO.File.WriteAllText(logFile, DateTime.Now.ToString("dd/MM/yyyy-HH:mm") + " : " + texte + "\n");
            }
            else
            {
                using (StreamWriter w = new StreamWriter(logFile, true))
                {
                    w.WriteLine(DateTime.Now.ToString("dd/MM/yyyy-HH:mm") + " : " + texte + "\n");
                }
            }
        }
    }
}
