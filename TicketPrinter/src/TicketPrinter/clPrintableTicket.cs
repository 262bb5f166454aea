/*
 * Builds one ticket's printable text from raw field values. The constructor strips quotes and
 * spaces, splits long section names and titles over two lines with SplitWords, and lays out row,
 * seat and batch lines one way for tickets with a positive barcode and another way without. Date
 * parts and the combined price line are worked out on each read from Date, Price and
 * ServiceCharge. ApplyOverwrites copies this ticket into a second one, then replaces the fields
 * that have a non-null override in TPSettings and reports whether any of those fields differed
 * from a base ticket.
 */
using System;
using System.Globalization;


namespace TicketPrinter
{
	public class clPrintableTicket
	{
        
		public string Address;
		public long Barcode;
		public string Company;
		public string CompanyName;
		public DateTime Date;
		public string Gate;
		public string Notes;
		public string Price;
		public string ServiceCharge;
		public int SerialNumber;
		/// <summary>
		/// Location1 and Location2 hold the section split over two lines. Location3 holds the row,
		/// the row and seat together, or the row text as given when there is no barcode. Location4
		/// holds the seat or a ticket count.
		/// </summary>
		public string Location1;
		public string Location2;
		public string Location3;
		public string Location4;
		public string Title;
		public string Title2;
		public string Venue;
		public string Website;

        public string Month 
        {
            get
            {
                return Date.ToString("MMM");
            }
        }

        public string Year 
        {
            get
            {
                return Date.ToString("yyyy");
            }
        }

        public string Day 
        {
            get
            {
                return Date.ToString("dd");
            }
        }


        public string dayOfWeek 
        {
            get 
            {
                return Date.ToString("ddd");
            }

        }

        public string Time 
        {
            get 
            {
                return Date.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A service charge with no digit other than 0, such as "$0.00" or an empty string, counts
        /// as none and only Price is shown; Price "10.00" with charge "2.50" gives "10.00 + 2.50".
        /// </summary>
        public string PriceAndSC
        {
            get
            {
                bool allZero = true;
                for (int i = 0; i < ServiceCharge.Length && allZero; i++)
                    allZero &= !Char.IsDigit(ServiceCharge[i]) || ServiceCharge[i] == '0';

                if (allZero)
                    return Price;
                else
                    return (Price + " + " + ServiceCharge).Trim();
            }
        }


		public clPrintableTicket()
		{
		}

        public enum SectionTypes { rows, table, GA }
		public clPrintableTicket (int serialNumber, string companyName, string website,
			string venue, string address, string title1, string title2, DateTime date, bool assignedSeat, int sectionType, 
			string section, string row, int seat, string price, string serviceCharge, long barcode, string g, string notes, string batchSize)
		{

            // All text arguments except title2 and batchSize are trimmed unconditionally, so a
            // null one throws NullReferenceException; title2 is trimmed only when it is used.
            Notes = notes.Trim(new char[] { '"', ' ' });
            Address = address.Trim(new char[] { '"', ' ' });
            Barcode = barcode;
            CompanyName = companyName.Trim(new char[] { '"', ' ' });
            Date = date;
            Gate = "G: " + g.Trim(new char[] { '"', ' ' });

            // A sectionType outside 0 to 2 matches no named value but behaves like rows, since
            // only table and GA are tested below.
            SectionTypes sType = (SectionTypes)sectionType;
            string section2 = section.Trim(new char[] { '"', ' ' });
            string row2 = row.Trim(new char[] { '"', ' ' });
            string seat2 = seat.ToString();

            // Section text longer than 17 characters is split, preferring a break character at
            // index 5 to 17; shorter text stays whole in Location1.
            SplitWords(section2, 17, 5, 20, out Location1, out Location2);

            Location4 = "";
            // With a positive barcode the lines come from row and seat; otherwise Location3 holds
            // the row text and Location4 a count one less than batchSize.
            if (barcode > 0)
            {
                // Only assigned seating outside table and GA sections gets a row line.
                Location3 = assignedSeat && sType != SectionTypes.table && sType != SectionTypes.GA ? "Row: " + row2 : "";
                if (assignedSeat && sType != SectionTypes.GA && seat2 != null)
                {
                    // A short row and seat share one line, so row "A" and seat 12 give "Row:
                    // A/12"; once row and seat together pass 6 characters, or in a table section
                    // that has no row line, the seat is on its own line.
                    if ((row2 + seat2).Length > 6 || sType == SectionTypes.table)
                        Location4 = "Seat: " + seat2;
                    else
                        Location3 += "/" + seat2;
                }
                else
                    Location4 = "";
            }
            else
            {
                Location3 = row2;
                int bSize;
                // batchSize "5" gives "4 tickets"; a null or non-numeric batchSize leaves the line
                // empty.
                if (int.TryParse(batchSize, out bSize))
                    Location4 = (bSize - 1).ToString() + " tickets";
                else
                    Location4 = "";
            }

			Price = price.Trim(new char[] { '"', ' ' });
			SerialNumber = serialNumber;
            ServiceCharge = serviceCharge.Trim(new char[] { '"', ' ' });


            // For barcoded tickets title1 is split at a break character at index 10 to 19, else at
            // the first break after 19, else cut hard after 31 characters; without a barcode both
            // titles are used as given.
            if(barcode > 0)
			    SplitWords(title1.Trim(new char[] { '"', ' ' }), 19, 10, 30, out Title, out Title2);
            else
            {
                Title = title1.Trim(new char[] { '"', ' ' });
                Title2 = title2.Trim(new char[] { '"', ' ' });
            }

            // When title1 was not split, Title2 falls back to the trimmed title2.
            if (Title2 == "")
                Title2 = title2.Trim(new char[] { '"', ' ' });

			Venue = venue.Trim(new char[] { '"', ' ' });
			Website = website.Trim(new char[] { '"', ' ' });

		}


        private bool CanBreakOn(char c)
        {
            // Spaces, punctuation and symbols all count as break points; the break character stays
            // at the end of the first part.
            return Char.IsSeparator(c) || Char.IsWhiteSpace(c) || Char.IsSymbol(c) || Char.IsPunctuation(c); 
        }

		/// <summary>
		/// Tries a break at or before splitOn, searching backward to minPart1Length, then the first
		/// break after splitOn. With splitOn 17 and minimum 5, "NORTH STAND UPPER TIER" has a space
		/// at index 17, giving "NORTH STAND UPPER" and "TIER". Text of splitOn characters or fewer
		/// returns whole with an empty second part.
		/// </summary>
		private void SplitWords (string s, int splitOn, int minPart1Length, int maxPart1Length, out string part1, out string part2)
		{

			part1 = s;
			part2 = "";

			if (s.Length <= splitOn) return;

			// Find preferred split
			for (int i = splitOn; i >= minPart1Length; --i)
			{
				if (CanBreakOn (s [i]))
				{
					part1 = s.Substring (0, i+1).Trim();
					part2 = s.Substring (i+1).Trim();
					return;
				}
			}

			// Find any split
			for (int i = splitOn; i < s.Length; i++)
			{
				if (CanBreakOn (s [i]))
				{
					part1 = s.Substring (0, i+1).Trim();
					part2 = s.Substring (i+1).Trim();
					return;
				}
			}

            // With no break character from minPart1Length on, text longer than maxPart1Length + 1
            // is cut after that many characters; shorter text stays whole in part1.
            if (part1.Length > (maxPart1Length + 1))
            {
                part1 = s.Substring(0, maxPart1Length + 1).Trim();
                part2 = s.Substring(maxPart1Length + 1).Trim();
            }
		}


		/// <summary>
		/// The result is true when any field that has an override differs between this ticket and
		/// baseTicket. The override values themselves are not compared. Location3, Location4,
		/// Barcode, Gate, Date and SerialNumber are copied but never overridden.
		/// </summary>
		internal bool ApplyOverwrites (clPrintableTicket baseTicket, clPrintableTicket overWritedTicket)
		{

            // Copying first means fields with no override keep this ticket's values in the target.
            CopyTo(overWritedTicket);
            bool changed = false;
            
            if (TPSettings.OVCompanyName != null) 
			{
                changed |= this.CompanyName != baseTicket.CompanyName;
				overWritedTicket.CompanyName = TPSettings.OVCompanyName;
			}

			if (TPSettings.OVWebsite != null) 
			{
                changed |= this.Website != baseTicket.Website;
                overWritedTicket.Website = TPSettings.OVWebsite;
			}

			if (TPSettings.OVTitle != null) 
			{
                changed |= this.Title != baseTicket.Title;
                overWritedTicket.Title = TPSettings.OVTitle;
			}

			if (TPSettings.OVTitle2 != null) 
			{
                changed |= this.Title2 != baseTicket.Title2;
                overWritedTicket.Title2 = TPSettings.OVTitle2;
			}

			if (TPSettings.OVPrice != null) 
			{
                changed |= this.Price != baseTicket.Price;
                overWritedTicket.Price = TPSettings.OVPrice;
			}

			if (TPSettings.OVServiceCharge != null) 
			{
                changed |= this.ServiceCharge != baseTicket.ServiceCharge;
                overWritedTicket.ServiceCharge = TPSettings.OVServiceCharge;
			}

			if (TPSettings.OVLocation1 != null) 
			{
                changed |= this.Location1 != baseTicket.Location1;
                overWritedTicket.Location1 = TPSettings.OVLocation1;
			}

			if (TPSettings.OVLocation2 != null) 
			{
                changed |= this.Location2 != baseTicket.Location2;
                overWritedTicket.Location2 = TPSettings.OVLocation2;
			}

			if (TPSettings.OVVenue != null) 
			{
                changed |= this.Venue != baseTicket.Venue;
                overWritedTicket.Venue = TPSettings.OVVenue;
			}

			if (TPSettings.OVAddress != null) 
			{
                changed |= this.Address != baseTicket.Address;
                overWritedTicket.Address = TPSettings.OVAddress;
			}

			if (TPSettings.OVNotes != null) 
			{
                changed |= this.Notes != baseTicket.Notes;
                overWritedTicket.Notes = TPSettings.OVNotes;
			}

            return changed;

		}


        /// <summary>
        /// Company is not copied, so the target keeps its own value for it.
        /// </summary>
        private void CopyTo (clPrintableTicket overWritedTicket)
        {

                overWritedTicket.Price				= this.Price;
                overWritedTicket.ServiceCharge		= this.ServiceCharge;
                overWritedTicket.Location1          = this.Location1;
                overWritedTicket.Location2          = this.Location2;
                overWritedTicket.Location3          = this.Location3;
                overWritedTicket.Location4          = this.Location4;
                overWritedTicket.Barcode			= this.Barcode;
                overWritedTicket.Gate				= this.Gate;
                overWritedTicket.Venue				= this.Venue;
                overWritedTicket.Address			= this.Address;
                overWritedTicket.Notes				= this.Notes;
                overWritedTicket.CompanyName        = this.CompanyName;
                overWritedTicket.Website            = this.Website;
                overWritedTicket.SerialNumber       = this.SerialNumber;
                overWritedTicket.Title				= this.Title;
                overWritedTicket.Title2				= this.Title2;
                overWritedTicket.Date				= this.Date;

        }

	}
}
