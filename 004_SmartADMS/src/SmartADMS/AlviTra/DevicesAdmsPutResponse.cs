/*
 * Adds a ToJson extension that serializes a DevicesAdmsPutResponse with the shared
 * AlviTra.Converter.Settings.
 */
using Newtonsoft.Json;
using System;

namespace AlviTra
{
    public static class DevicesAdmsPutResponseExtentions
    {
        public static string ToJson(this DevicesAdmsPutResponse self) => JsonConvert.SerializeObject(self, AlviTra.Converter.Settings);
    }
}
