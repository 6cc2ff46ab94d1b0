/*
 * Locally stored time range; VideoUrlGenerate reads its Start for archive requests.
 */
using System;

namespace Shared.Models.Video
{
    public class FilterCameraModel : Entity
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }
    }
}
