/*
 * XML shape of an archive interval list: a records root with count, complete and sort attributes
 * kept as strings, and one record element per interval with from and to times.
 * GetListRecordsWithFilterOutOfRange deserializes into it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Shared.Models.Video
{
    [XmlRoot("records")]
    public class Records
    {
        [XmlAttribute("count")]
        public string Count { get; set; }

        [XmlAttribute("complete")]
        public string Complete { get; set; }

        [XmlAttribute("sort")]
        public string Sort { get; set; }

        [XmlElement("record")]
        public List<Record> Record { get; set; }
    }
    public class Record
    {
        [XmlElement("from")]
        public DateTime From { get; set; }

        [XmlElement("to")]
        public DateTime To { get; set; }
    }
}
