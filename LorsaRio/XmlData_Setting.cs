/*
 * Keeps one settings record (data path, previous data path and currency) in an XML file named
 * Setting.ini inside the folder given to the constructor. The constructor loads that file, or
 * writes a default one first, so each instance holds the whole document in memory. GetInfo reads
 * from that copy, and Update edits it and rewrites the file. DeleteFile removes the file and
 * leaves an empty root, so afterwards GetInfo returns null and Update throws until a new instance
 * is built.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using LorsaRio.DatabaseModel;

namespace LorsaRio
{
    public class frmSetting_Preset
    {
        private readonly string _filePath;
        private XDocument _document;

        public frmSetting_Preset(string filePath)
        {
            _filePath = Path.Combine(filePath, "Setting.ini");
            InitializeDocument();
        }
        private void InitializeDocument()
        {
            if (File.Exists(_filePath))
            {
                _document = XDocument.Load(_filePath);
            }
            else
            {
                // The default layout nests a DataSetting child inside the DataSetting root.
                // GetInfo and Update only look at the root's DataSetting children, so the three
                // values must sit at this second level.
                _document = new XDocument(new XElement("DataSetting"));
                var settingElement = new XElement("DataSetting",
                    new XElement("Datapath", "Default"),
                    new XElement("PreviousDatapath", "Default"),
                    new XElement("Currency", "R")
                );

                _document.Root.Add(settingElement);
                _document.Save(_filePath);
            }
        }
        private void SaveDocument()
        {
            _document.Save(_filePath);
        }

        public DataSetting GetInfo()
        {
            // The string casts turn missing values into null. A file whose root has no DataSetting
            // child gives null.
            return _document.Root.Elements("DataSetting")
                .Select(e => new DataSetting
                {
                    Datapath = (string)e.Element("Datapath"),
                    PreviousDatapath = (string)e.Element("PreviousDatapath"),
                    Currency = (string)e.Element("Currency")
                })
                .FirstOrDefault();
        }


        public void Update(DataSetting dataSetting)
        {
            var settingElement = _document.Root.Elements("DataSetting")
            .FirstOrDefault();

            if (settingElement != null)
            {
                // ToString is called on each value, so all three must be non-null. The file is
                // rewritten only after all three have been set.
                settingElement.Element("Datapath").Value = dataSetting.Datapath.ToString();
                settingElement.Element("PreviousDatapath").Value = dataSetting.PreviousDatapath.ToString();
                settingElement.Element("Currency").Value = dataSetting.Currency.ToString();
                
                SaveDocument();
            }
            else
            {
                throw new InvalidOperationException($"file not found for update.");
            }
        }

        public void DeleteFile()
        {
            _document = new XDocument(new XElement("DataSetting"));
            if (File.Exists(_filePath))
            {
                File.Delete(_filePath);
            }
        }
        public bool CheckFileExists()
        {
            return File.Exists(_filePath);
        }
    }
}
