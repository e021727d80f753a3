/*
 * Reads and updates the SelleZa.xml settings file in the application's base directory. Each public
 * method loads a fresh XmlDocument through loadDocument, which throws if the file is absent, and
 * saves it back when it changes something. Read maps the connection settings into
 * ContextParameters, moves a lone DB_Name into a new DB_Names container when none exists, and adds
 * missing settings with default values. The salvar field records that a default was added so Read
 * saves at its end. AddDatabase, RemoveDatabase and DatabaseCount edit or count the DB_Name
 * entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using RENRAVO.Infra.TypeExtension;
using BusinessObjects.dao;
using BusinessObjects.dataContext;
using Domain.entity;

namespace BusinessObjects.service
{
    /// <summary>
    /// Reads and edits SelleZa.xml in the application base directory.
    /// </summary>
    public class ContextParametersManager
    {
        /// <summary>
        /// Set by getOrCreateElement and getOrCreateAttribute and never set back to false, so once
        /// set, every later Read on the same instance saves the file.
        /// </summary>
        private bool salvar;

        public ContextParameters Read()
        {
            XmlDocument doc = loadDocument();
            ContextParameters parameters = new ContextParameters();

            // Each connection setting is the trimmed first attribute of the first element with
            // that tag, whatever that attribute is named; these elements must exist, as Item(0)
            // returns null otherwise.
            parameters.Host = doc.GetElementsByTagName("DB_Host").Item(0).Attributes[0].Value.Trim();
            parameters.Instance = doc.GetElementsByTagName("DB_Instance").Item(0).Attributes[0].Value.Trim();
            parameters.UserId = doc.GetElementsByTagName("DB_User_ID").Item(0).Attributes[0].Value.Trim();
            parameters.Password = doc.GetElementsByTagName("DB_Password").Item(0).Attributes[0].Value.Trim();
            parameters.TrustedConnection = doc.GetElementsByTagName("DB_Trusted_Connection").Item(0).Attributes[0].Value.Trim();
            // When DB_Names is absent, it is created under the root and the first DB_Name is
            // appended to it, which moves that node there; the change is saved at once.
            bool existe = doc.GetElementsByTagName("DB_Names").Count > 0;
            if (!existe)
            {
                XmlElement dbNamesElement = doc.CreateElement("DB_Names");
                doc.DocumentElement.AppendChild(dbNamesElement);
                XmlNode dbNameNode = doc.GetElementsByTagName("DB_Name").Item(0);
                dbNamesElement.AppendChild(dbNameNode);
                doc.Save(getPath());
            }

            parameters.DatabaseNames = new List<String>();
            var databaseAccepts = doc.GetElementsByTagName("DB_Names").Item(0);
            // Each child's first attribute is trimmed and upper-cased, so the in-memory names can
            // differ in case from the file.
            foreach (XmlElement item in databaseAccepts)
            {
                parameters.DatabaseNames.Add(item.Attributes[0].Value.Trim().ToUpper());
            }
            // A missing AtualizacaoAutomaticaDeVersao element or value attribute is created with
            // "true" and marks the file for saving.
            XmlElement ele = getOrCreateElement(doc, "AtualizacaoAutomaticaDeVersao");
            var value = getOrCreateAttribute(ele, "value", "true");
            parameters.AtualizacaoAutomaticaDeVersao = value.ConvertToBoolean();

            #region ServidorWeb

            // The port is only read, never created; a missing element or attribute gives 0, and a
            // non-numeric value makes Convert.ToInt32 throw.
            value = getAttribute(doc, "PortaDoServidorWeb", "value");
            parameters.PortaDoServidorWeb = string.IsNullOrEmpty(value) ? 0 : Convert.ToInt32(value);

            #endregion

            if (salvar)
            {
                doc.Save(getPath());
            }
            return parameters;
        }

        /// <summary>
        /// Appends a DB_Name with a value attribute holding the name as given, with no check for
        /// duplicates; a DB_Names element must already exist, as Read and DatabaseCount create it.
        /// </summary>
        public void AddDatabase(String databaseName)
        {
            XmlDocument doc = loadDocument();
            XmlElement dbNameElement = doc.CreateElement("DB_Name");
            XmlAttribute valueAttribute = doc.CreateAttribute("value");
            valueAttribute.Value = databaseName;
            dbNameElement.Attributes.Append(valueAttribute);
            var databaseAccepts = doc.GetElementsByTagName("DB_Names").Item(0);
            databaseAccepts.AppendChild(dbNameElement);
            doc.Save(getPath());
        }

        public void RemoveDatabase(String databaseName)
        {
            XmlDocument doc = loadDocument();
            var databaseAccepts = doc.GetElementsByTagName("DB_Names").Item(0);
            // Matches the first attribute of each child exactly, including case.
            var existingNodeToBeRemoved = (from XmlElement element in databaseAccepts
                                           where element.Attributes[0].Value == databaseName
                                           select element).FirstOrDefault();
            // A missing name throws before anything is saved.
            if (existingNodeToBeRemoved == null)
            {
                throw new Exception(String.Format("Banco de dados {0} não existe.", databaseName));
            }
            databaseAccepts.RemoveChild(existingNodeToBeRemoved);

            // The name is also taken out of the shared in-memory parameters, so the running
            // application sees the removal without a new Read.
            var nameToBeEscape = (from d in AppDataContext.Parameters.DatabaseNames
                                       where d == databaseName
                                       select d).FirstOrDefault();
            if (nameToBeEscape != null)
            {
                AppDataContext.Parameters.DatabaseNames.Remove(nameToBeEscape);
            }

            doc.Save(getPath());

        }

        /// <summary>
        /// When DB_Names is absent, an empty one is created and saved and 0 is returned; otherwise
        /// every DB_Name element in the document is counted.
        /// </summary>
        public int DatabaseCount()
        {
            XmlDocument doc = loadDocument();
            bool existe = doc.GetElementsByTagName("DB_Names").Count > 0;
            if (!existe)
            {
                XmlElement dbNamesElement = doc.CreateElement("DB_Names");
                doc.DocumentElement.AppendChild(dbNamesElement);
                doc.Save(getPath());
                return 0;
            }
            return doc.GetElementsByTagName("DB_Name").Count;
        }

        private XmlDocument loadDocument()
        {
            String path = getPath();
            if (!File.Exists(getPath()))
            {
                throw new Exception(String.Format("Arquivo {0} não encontrado!", path));
            }
            XmlDocument doc = new XmlDocument();
            // With no resolver, the document does not fetch external resources such as DTDs or
            // external entities while loading.
            doc.XmlResolver = null;
            doc.Load(path);
            return doc;
        }

        private String getPath()
        {
            String path = AppDomain.CurrentDomain.BaseDirectory;
            // Makes sure a backslash separates the directory from the file name.
            if (!path.EndsWith(@"\"))
            {
                path = path + @"\";
            }
            path = path + "SelleZa.xml";
            return path;
        }

        /// <summary>
        /// Returns the first element with that name anywhere in the document, or appends a new
        /// empty one to the root and marks the file for saving.
        /// </summary>
        private XmlElement getOrCreateElement(XmlDocument doc, String name)
        {
            bool existe = doc.GetElementsByTagName(name).Count > 0;
            if (existe)
            {
                return (XmlElement)doc.GetElementsByTagName(name).Item(0);
            }
            XmlElement ele = doc.CreateElement(name);
            doc.DocumentElement.AppendChild(ele);
            salvar = true;
            return ele;
        }

        /// <summary>
        /// Returns the existing value, or sets the default and marks the file for saving.
        /// </summary>
        private String getOrCreateAttribute(XmlElement element, String name, String defaultValue)
        {

            if (element.HasAttribute(name))
            {
                return element.GetAttribute(name);
            }
            element.SetAttribute(name, defaultValue);
            salvar = true;
            return defaultValue;
        }

        /// <summary>
        /// A read-only lookup: returns null when the element or the attribute is missing and never
        /// changes the document.
        /// </summary>
        private String getAttribute(XmlDocument doc, String elementName, String attributeName)
        {
            bool existe = doc.GetElementsByTagName(elementName).Count > 0;

            if (!existe)
            {
                return null;
            }

            XmlElement element = (XmlElement)doc.GetElementsByTagName(elementName).Item(0);

            if (!element.HasAttribute(attributeName))
            {
                return null;
            }
            return element.GetAttribute(attributeName);

        }
    }

}
