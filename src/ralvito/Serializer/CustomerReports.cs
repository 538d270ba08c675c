/*
 * Chart data shapes: Pie is a titled integer slice, and TimeSeries is one daily point keyed both
 * by day of year and by date. Normalize pads a series with zero points up to a target date.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ralvito.Serializer
{
    public class Pie
    {
        public string Title { get; set; }
        public int Value { get; set; }
    }

    public class TimeSeries
    {
        public int Day { get; set; }
        public string Date { get; set; }
        public DateTime _Date { get; set; }
        public double Value { get; set; }
        public double Value2 { get; set; }

        /// <summary>
        /// Appends a zero point for each day after the last point, up to and including date,
        /// measuring from last.Day; an empty list or a date equal to the last day adds nothing. A
        /// negative gap is treated as a year wrap, so 365 or 366 is added depending on the last
        /// point's year. Example: last Day 360 in 2023 and date 3 January 2024 give 3 − 360 + 365 =
        /// 8 points, 27 December through 3 January. Value2 stays 0, and Date uses the current
        /// culture's short format.
        /// </summary>
        public static void Normalize(List<TimeSeries> Points, DateTime date)
        {
            var last = Points.LastOrDefault();
            if (last != null)
                if (Points.Count > 0)
                {
                    int diff = date.DayOfYear - last.Day;
                    if (diff < 0)
                    {
                        if (DateTime.IsLeapYear(last._Date.Year))
                        {
                            diff = diff + 366;
                        }
                        else
                        {
                            diff = diff + 365;
                        }
                    }
                    for (int i = 1; i <= diff; i++)
                    {
                        var d = last._Date.AddDays(i);
                        Points.Add(new TimeSeries
                        {
                            Value = 0,
                            Date = d.ToShortDateString(),
                            _Date = d,
                            Day = d.DayOfYear

                        });
                    }
                }
        }
    }
}
