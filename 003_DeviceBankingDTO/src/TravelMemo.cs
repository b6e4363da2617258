/*
 * Travel memo with contact details, trip name, status text, start and end dates, and destinations
 * that each have a code, a name and an active flag.
 */
using System;
using System.Collections.Generic;

namespace DeviceBanking.DTO
{
    public class TravelMemo
    {
        public int MemoID { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// Not initialized, so a new memo has a null list until one is assigned.
        /// </summary>
        public List<TravelMemoDestination> Destinations { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Memo { get; set; }
        public string TripName { get; set; }
        public string Status { get; set; }
    }

    public class TravelMemoDestination
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
    }
}
