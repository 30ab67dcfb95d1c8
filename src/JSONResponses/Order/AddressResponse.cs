using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using NorvoNo.Helpers;

namespace NorvoNo.JSONResponses.Order
{
    /// <summary>
    /// A saved address of the user; the JSON carries AddressType as the word "billing" or
    /// "shipping".
    /// </summary>
    public class AddressResponse
    {
        public int AddressId { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public AddressType AddressType { get; set; }

        public string Fullname { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string PostalCode { get; set; }
        public string Locality { get; set; }
        public string Country { get; set; }
        public string MobileNum { get; set; }
        public bool IsDefault { get; set; }
    }
}
