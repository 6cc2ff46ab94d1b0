/*
 * Holds one snapshot of apartment sensor and control states as strings and turns the difference
 * between two snapshots into log rows. Properties pairs each value with a Russian display label.
 * Log walks those pairs against an earlier snapshot and emits a ScadaLogModel for each label whose
 * value changed.
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Models;

namespace Shared.WebService
{
    public class ScadaValues
    {
        #region ScadaValues

        public string Temp { get; set; }
        public string Leak1 { get; set; }
        public string Leak2 { get; set; }
        public string BtnOnOff { get; set; }
        public string ValveHVS { get; set; }
        public string ValveGVS { get; set; }
        public string ValveHeating { get; set; }
        public string Light { get; set; }
        public string Outlet { get; set; }
        public string Door { get; set; }
        public string MeterKWt { get; set; }
        public string MeterHeating { get; set; }
        public string MeterWaterС { get; set; }
        public string MeterWaterHot { get; set; }
        public string OffElectr { get; set; }
        public string OffWater { get; set; }
        public string Security { get; set; }

        #endregion ScadaValues

        #region Properties

        /// <summary>
        /// Rebuilt on each access from the current values, giving a snapshot; the 17 labels are
        /// distinct, which Log relies on to pair entries.
        /// </summary>
        private List<Property> Properties =>
            new List<Property>
            {
                new Property("Температура", Temp),
                new Property("Выключить все", BtnOnOff),
                new Property("Освещение", Light),
                new Property("Чистое питание", Outlet),
                new Property("Сигнализация", Door),
                new Property("Датчик протечки(вода)", Leak1),
                new Property("Датчик протечки отопление", Leak2),
                new Property("Клапан ХВС", ValveHVS),
                new Property("Клапан ГВС", ValveGVS),
                new Property("Клапан отопления", ValveHeating),
                new Property("Отключена электроэнергия", OffElectr),
                new Property("Отключено ХВС", OffWater),
                new Property("Поставить на охрану", Security),
                new Property("Счетчик гвс", MeterWaterHot),
                new Property("Счетчик хвс", MeterWaterС),
                new Property("Счетчик электроэнергии", MeterKWt),
                new Property("Счетчик тепла", MeterHeating)
            };

        /// <summary>
        /// values is the earlier snapshot and this instance the newer one. An entry is kept when
        /// the two strings differ by ordinal comparison, so null against "" counts as a change but
        /// two nulls do not. Example: values.Light "0" and Light "1" give one row with Key
        /// "Освещение", PreviousValue "0" and NextValue "1". values must not be null.
        /// </summary>
        public List<ScadaLogModel> Log(ScadaValues values)
        {
            var lastProperties = values.Properties;
            var result = Properties.Where(w => lastProperties.First(c => c.Name == w.Name).Value != w.Value).ToList();

            return result.Select(w => new ScadaLogModel {
                Date = System.DateTime.Now,
                Key = w.Name,
                PreviousValue = lastProperties.First(c => c.Name == w.Name).Value,
                NextValue = w.Value,
                TypeObject = "Квартира"
            }).ToList();
        }

        /// <summary>
        /// Label and value pair compared in Log.
        /// </summary>
        public class Property
        {
            public string Name { get; set; }
            public string Value { get; set; }

            public Property(string name, string value)
            {
                Name = name;
                Value = value;
            }
        }

        #endregion Properties
    }
}
