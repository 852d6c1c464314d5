/*
 * Stand-in for the Windows Contacts library (Microsoft.Communications.Contacts), which no package
 * registry serves: only the members that the People Near Me tile calls. It reads the current
 * user's Contacts folder (%USERPROFILE%\Contacts\*.contact, one XML file per contact).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Microsoft.Communications.Contacts
{
    public class ContactManager
    {
        public ContactCollection GetContactCollection()
        {
            string profile = Environment.GetEnvironmentVariable("USERPROFILE") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string folder = Path.Combine(profile, "Contacts");
            ContactCollection contacts = new ContactCollection();
            if (Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder, "*.contact", SearchOption.AllDirectories))
                    contacts.Add(new Contact(file));
            return contacts;
        }
    }

    public class ContactCollection : IEnumerable<Contact>
    {
        private List<Contact> contacts = new List<Contact>();

        internal void Add(Contact contact)
        {
            contacts.Add(contact);
        }

        public IEnumerator<Contact> GetEnumerator()
        {
            return contacts.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Contact
    {
        private XmlDocument document = new XmlDocument();

        internal Contact(string path)
        {
            Path = path;
            document.Load(path);
        }

        public string Path { get; private set; }

        /// <summary>
        /// The text of the first element named by the property, "[Label]Name" or "Name" (the label
        /// is not matched); empty when the contact has none.
        /// </summary>
        public string GetStringProperty(string property)
        {
            string name = property.Substring(property.IndexOf(']') + 1);
            foreach (XmlNode node in document.GetElementsByTagName("*"))
                if (node.LocalName == name)
                    return node.InnerText;
            return "";
        }
    }
}
