/*
 * Camera selection with a time window: id, name, start and end. The parameterless constructor
 * leaves the dates at DateTime.MinValue, and the four-argument one sets every field.
 */
using System;

namespace Shared.Models.Video
{
    public class CameraModelFilter
    { 
        public int Id { get; set; }
        public string Name { get; set; }

        public DateTime DateStart { get; set; }
        public DateTime DateEnd { get; set; }

        public CameraModelFilter()
        {

        }

        public CameraModelFilter(int id, string name, DateTime dateStart,DateTime dateEnd)
        {
            Id = id;
            Name = name;
            DateStart = dateStart;
            DateEnd = dateEnd;
        }
    }
}
