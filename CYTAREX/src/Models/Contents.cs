using Newtonsoft.Json;

namespace CYTAREX.Models
{
    /// <summary>
    /// One item of a content page's JSON, {"content":[ item, ... ]}; a section nests its own
    /// items in SectionContent. The camelCase keys (fileName, sectionContent) match the
    /// properties, as Json.NET ignores case.
    /// </summary>
    public class Contents
    {
        public Contents[] content { get; set; }

        public string Type { get; set; }

        public string Text { get; set; }

        public string FileName { get; set; }

        public string Description { get; set; }

        public Contents[] SectionContent { get; set; }

        public Item[] Items { get; set; }

        public bool? External { get; set; }

        public string Destination { get; set; }

        public static Contents FromJson(string json) => JsonConvert.DeserializeObject<Contents>(json);
    }
}
