/*
 * Wraps three exports of PocketOutlook.dll: testing an HRESULT for failure, releasing a COM
 * pointer and freeing a BSTR. CheckHRESULT throws a plain Exception whenever the failure test
 * returns nonzero.
 */
using System;

using System.Runtime.InteropServices;


namespace PocketOutlook
{
    class PocketOutlook
    {
        [DllImport("PocketOutlook.dll", EntryPoint = "PocketOutlook_IsFailure")]
        public static extern uint Failed(Int32 hResult);
        [DllImport("PocketOutlook.dll", EntryPoint = "PocketOutlook_ReleaseCOMPtr")]
        public static extern uint ReleaseCOMPtr(IntPtr p);
        [DllImport("PocketOutlook.dll", EntryPoint = "BSTR_SysFreeString")]
        public static extern void SysFreeString(IntPtr p);

        public static void CheckHRESULT(Int32 hResult)
        {
            if (Failed(hResult) != 0)
                throw new Exception();
        }
    }
}
