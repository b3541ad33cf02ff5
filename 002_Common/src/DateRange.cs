/*
 * Holds a date span with inclusive ends and answers containment and overlap questions.
 */
using System;

namespace Common
{
    public partial class DateRange
    {
        public DateTime StartDate;
        public DateTime EndDate;

        public TimeSpan TimeSpan => EndDate - StartDate;

        public DateRange()
        {
        }

        public bool Contains(DateTime date)
        {
            return StartDate <= date && date <= EndDate;
        }

        /// <summary>
        /// Each range's ends are tested against the other, which also covers one range lying wholly
        /// inside the other. Touching ends count as overlap: [1–5] and [5–9] intersect because 5
        /// lies in both.
        /// </summary>
        public bool Intersects(DateRange other)
        {
            if (other.Contains(EndDate) || other.Contains(StartDate) ||
                Contains(other.StartDate) || Contains(other.EndDate))
            {
                return true;
            }

            return false;
        }

        public bool Intersects(DateTime dateStart, DateTime dateEnd)
        {
            return Intersects(new DateRange(dateStart, dateEnd));
        }
    }
}
