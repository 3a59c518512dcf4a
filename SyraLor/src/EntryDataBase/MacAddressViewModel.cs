/*
 * Holds a six-part hyphen-separated address typed into six boxes, and steers focus from box to
 * box. Each Part setter marks its own box focused, strips hyphens when the text ends in one,
 * raises its notifications and AddressChanged, and then moves focus to the next box once the part
 * has two characters or ended with a hyphen. AddressText joins the six parts for display.
 * SetAddress fills all parts from one string and clears every focus flag at the end.
 */
using System;

using LocalTool.BaseINotify;
using System.Windows.Controls;
using System.Globalization;
using System.Windows;

namespace SyraLor.EntryDataBase
{
    public class MacAddressViewModel:BaseModel
    {
       
        public event EventHandler AddressChanged;

        public string AddressText
        {
            get
            {
                // Null parts show as "0", but an empty string stays empty: parts null, "1A", ""
                // and three nulls give "0-1A--0-0-0".
                return (Part1 ?? "0") + "-" + (Part2 ?? "0") + "-" + (Part3 ?? "0")
                    + "-" + (Part4 ?? "0") + "-" + (Part5 ?? "0") + "-" + (Part6 ?? "0");
            }
        }

        bool isPart1Focused;
        /// <summary>
        /// SetFocus writes all six flags together, so after a Part setter runs at most one of them
        /// is true; each flag raises its notification even when its value has not changed.
        /// </summary>
        public bool IsPart1Focused
        {
            get { return isPart1Focused; }
            set { isPart1Focused = value; OnPropertyChanged("IsPart1Focused"); }
        }
        string part1;
        public string Part1
        {
            get { return part1; }
            set
            {
                part1 = value;
                // Focus is put on this box first so it stays here when the text is not yet
                // complete.
                SetFocus(true, false, false, false, false ,false);
                // The field itself goes in by reference, so the stored value and the notifications
                // below already carry the stripped text, for example "A-" becomes "A".
                bool moveNext = CanMoveNext(ref part1);//如果这里修改了数据，还能够继续修改
                OnPropertyChanged("Part1");
                OnPropertyChanged("AddressText");
                // Raised on every assignment, even when the value is unchanged, and after the
                // property notifications.
                if (AddressChanged != null)
                {
                    AddressChanged(this, EventArgs.Empty);
                }
                // Moving focus comes last, after listeners have seen the new value.
                if (moveNext)
                {
                    SetFocus(false, true, false, false, false, false);
                }

            }
        }

        bool isPart2Focused;
        public bool IsPart2Focused
        {
            get { return isPart2Focused; }
            set { isPart2Focused = value; OnPropertyChanged("IsPart2Focused"); }
        }

        string part2;

        public string Part2
        {
            get { return part2; }
            set
            {
                part2 = value;
                SetFocus(false, true, false, false, false, false);
                bool moveNext = CanMoveNext(ref part2);
                OnPropertyChanged("Part2");
                OnPropertyChanged("AddressText");
                if (AddressChanged != null)
                {
                    AddressChanged(this, EventArgs.Empty);
                }
                if (moveNext)
                {
                    SetFocus(false, false, true, false, false, false);
                }
            }
        }
        bool isPart3Focused;

        public bool IsPart3Focused
        {
            get { return isPart3Focused; }
            set { isPart3Focused = value; OnPropertyChanged("IsPart3Focused"); }
        }

        string part3;

        public string Part3
        {
            get { return part3; }
            set
            {
                part3 = value;
                SetFocus(false, false, true, false, false, false);
                bool moveNext = CanMoveNext(ref part3);
                OnPropertyChanged("Part3");
                OnPropertyChanged("AddressText");
                if (AddressChanged != null)
                {
                    AddressChanged(this, EventArgs.Empty);
                }
                if (moveNext)
                {
                    SetFocus(false, false, false, true, false, false);
                }

            }
        }
        bool isPart4Focused;

        public bool IsPart4Focused
        {
            get { return isPart4Focused; }
            set { isPart4Focused = value; OnPropertyChanged("IsPart4Focused"); }
        }

        string part4;

        public string Part4
        {
            get { return part4; }
            set 
            {
                part4 = value;
                SetFocus(false, false, false, true, false, false);
                bool moveNext = CanMoveNext(ref part4);
                OnPropertyChanged("Part4");
                OnPropertyChanged("AddressText");
                if (AddressChanged != null)
                {
                    AddressChanged(this, EventArgs.Empty);
                }
                if (moveNext)
                {
                    SetFocus(false, false, false, false, true, false);
                }
                
            }
        }
        bool isPart5Focused;

        public bool IsPart5Focused
        {
            get { return isPart5Focused; }
            set { isPart5Focused = value; OnPropertyChanged("IsPart5Focused"); }
        }

        string part5;

        public string Part5
        {
            get { return part5; }
            set 
            {
                part5 = value;
                SetFocus(false, false, false, false, true, false);
                bool moveNext = CanMoveNext(ref part5);
                OnPropertyChanged("Part5");
                OnPropertyChanged("AddressText");
                if (AddressChanged != null)
                {
                    AddressChanged(this, EventArgs.Empty);
                }
                if (moveNext)
                {
                    SetFocus(false, false, false, false, false, true);
                }
            
            }
        }
        bool isPart6Focused;

        public bool IsPart6Focused
        {
            get { return isPart6Focused; }
            set { isPart6Focused = value; OnPropertyChanged("IsPart6Focused"); }
        }

        string part6;

        public string Part6
        {
            get { return part6; }
            set
            {
                part6 = value;
                SetFocus(false, false, false, false, false, true);
                // There is no box after the sixth, so the result is ignored, but a trailing hyphen
                // is still stripped.
                CanMoveNext(ref part6);
                OnPropertyChanged("Part6");
                OnPropertyChanged("AddressText");
                if (AddressChanged != null)
                {
                    AddressChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 设置地址
        /// </summary>
        /// <param name="address"></param>
        public void SetAddress(string address)
        {
            // Blank input or fewer than six hyphen-separated segments leaves every part unchanged;
            // segments after the sixth are ignored.
            if (string.IsNullOrWhiteSpace(address))
            {
                return;
            }

            string[] parts = address.Split('-');
            if (parts.Length < 6)
            {
                return;
            }

            int part1;
            // Each segment is read as hex and rewritten with at least two uppercase digits, for
            // example "a" becomes "0A" and "1ff" stays three digits as "1FF"; a segment that does
            // not parse leaves that part as it was.
            if (int.TryParse(parts[0], NumberStyles.HexNumber, null, out part1))
            {
                this.Part1 = part1.ToString("X2");
            }

            int part2;
            if (int.TryParse(parts[1], NumberStyles.HexNumber, null, out part2))
            {
                this.Part2 = part2.ToString("X2");
            }
            int part3;
            if (int.TryParse(parts[2], NumberStyles.HexNumber, null, out part3))
            {
                this.Part3 = part3.ToString("X2");
            }
            int part4;
            if (int.TryParse(parts[3], NumberStyles.HexNumber, null, out part4))
            {
                this.Part4 = part4.ToString("X2");
            }
            int part5;
            if (int.TryParse(parts[4], NumberStyles.HexNumber, null, out part5))
            {
                this.Part5 = part5.ToString("X2");
            }
            int part6;
            if (int.TryParse(parts[5], NumberStyles.HexNumber, null, out part6))
            {
                this.Part6 = part6.ToString("X2");
            }
            // Every formatted part has at least two characters, so each setter above moves focus
            // onward; this call clears all six flags afterwards.
            SetFocus(false, false, false, false, false, false);
        }

        /// <summary>
        /// Null or whitespace text never moves on. Two or more characters move on, and so does text
        /// ending in a hyphen, in which case every hyphen is removed: "5-" becomes "5", and "A-B-"
        /// becomes "AB".
        /// </summary>
        private bool CanMoveNext(ref string part)
        {
            bool moveNext = false;
            if (!string.IsNullOrWhiteSpace(part))
            {
                if (part.Length >= 2)
                {
                    moveNext = true;
                }
                if (part.EndsWith("-"))
                {
                    moveNext = true;
                    part = part.Replace("-", "");
                }                
            }
            return moveNext;
        }

        /// <summary>
        /// Assigns all six flags in one go, so passing all false clears focus from every box.
        /// </summary>
        private void SetFocus(bool part1,bool part2,bool part3,bool part4,bool part5, bool part6)
        {
            this.IsPart1Focused = part1;
            this.IsPart2Focused = part2;
            this.IsPart3Focused = part3;
            this.IsPart4Focused = part4;
            this.IsPart5Focused = part5;
            this.IsPart6Focused = part6;
        }
               
    }
}
