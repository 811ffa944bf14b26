using System;
using System.Runtime.InteropServices;

namespace PocketOutlook
{
    /// <summary>
    /// The Pocket Outlook application, through the PocketOutlook.dll exports.
    /// </summary>
    public class Application
    {
        [DllImport("PocketOutlook.dll")]
        private static extern Int32 PocketOutlook_CreateApplication(out IntPtr application);
        [DllImport("PocketOutlook.dll")]
        private static extern Int32 Application_Logon(IntPtr application, IntPtr hwnd);
        [DllImport("PocketOutlook.dll")]
        private static extern Int32 Application_Logoff(IntPtr application);
        [DllImport("PocketOutlook.dll")]
        private static extern Int32 Application_GetDefaultFolder(IntPtr application, int folderId, out IntPtr folder);

        private IntPtr application;

        public Application()
        {
            PocketOutlook.CheckHRESULT(PocketOutlook_CreateApplication(out application));
        }

        public void Logon()
        {
            PocketOutlook.CheckHRESULT(Application_Logon(application, IntPtr.Zero));
        }

        public void Logoff()
        {
            PocketOutlook.CheckHRESULT(Application_Logoff(application));
        }

        public Folder GetDefaultFolder(int folderId)
        {
            IntPtr folder;
            PocketOutlook.CheckHRESULT(Application_GetDefaultFolder(application, folderId, out folder));
            return new Folder(folder);
        }
    }

    public class Folder
    {
        [DllImport("PocketOutlook.dll")]
        private static extern Int32 Folder_get_Items(IntPtr folder, out IntPtr items);

        public readonly ItemCollection Items;

        internal Folder(IntPtr folder)
        {
            IntPtr items;
            try
            {
                PocketOutlook.CheckHRESULT(Folder_get_Items(folder, out items));
            }
            finally
            {
                PocketOutlook.ReleaseCOMPtr(folder);
            }
            Items = new ItemCollection(items);
        }
    }

    public class ItemCollection
    {
        [DllImport("PocketOutlook.dll")]
        private static extern Int32 Items_get_Count(IntPtr items, out int count);
        [DllImport("PocketOutlook.dll")]
        private static extern Int32 Items_Item(IntPtr items, int index, out IntPtr item);

        private IntPtr items;

        internal ItemCollection(IntPtr items)
        {
            this.items = items;
        }

        public int Count
        {
            get
            {
                int count;
                PocketOutlook.CheckHRESULT(Items_get_Count(items, out count));
                return count;
            }
        }

        /// <summary>
        /// Items are numbered from 1.
        /// </summary>
        public Contact Item(int index)
        {
            IntPtr item;
            PocketOutlook.CheckHRESULT(Items_Item(items, index, out item));
            return new Contact(item);
        }
    }

    /// <summary>
    /// A contact's names and numbers, read when it is taken from its collection; "" when empty.
    /// </summary>
    public class Contact
    {
        [DllImport("PocketOutlook.dll")]
        private static extern Int32 Contact_get_Property(IntPtr contact, int property, out IntPtr value);

        public readonly string FirstName;
        public readonly string LastName;
        public readonly string MobileTelephoneNumber;
        public readonly string HomeTelephoneNumber;
        public readonly string BusinessTelephoneNumber;

        internal Contact(IntPtr contact)
        {
            try
            {
                FirstName = Property(contact, 0);
                LastName = Property(contact, 1);
                MobileTelephoneNumber = Property(contact, 2);
                HomeTelephoneNumber = Property(contact, 3);
                BusinessTelephoneNumber = Property(contact, 4);
            }
            finally
            {
                PocketOutlook.ReleaseCOMPtr(contact);
            }
        }

        private static string Property(IntPtr contact, int property)
        {
            IntPtr value;
            PocketOutlook.CheckHRESULT(Contact_get_Property(contact, property, out value));
            string text = Marshal.PtrToStringUni(value);
            PocketOutlook.SysFreeString(value);
            return text;
        }
    }
}
