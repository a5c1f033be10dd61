/*
 * Models one tracked unit: descriptive fields, a UnitPosition and a Status, all with change
 * notifications. Desc and Marker also raise "LabelString" because that value is built from them.
 * The constructor subscribes to the nested objects. Any Status change is re-raised as "Status",
 * and only UnitPosition's "Updated" signal is re-raised as "UnitPosition", so position refreshes
 * arrive once per update instead of once per field. Update copies another Unit into this one in
 * place and reuses the same nested objects, which keeps those subscriptions pointing at the live
 * instances.
 */
namespace Shared.Model
{
    using System.ComponentModel;

    public class Unit : INotifyPropertyChanged
    {
        private int no;
        public int No { get => no; set { if (no != value) { no = value; OnPropertyChanged("No"); } } }
        private string desc;
        public string Desc { get => desc; set { if (desc != value) { desc = value; OnPropertyChanged("Desc"); OnPropertyChanged("LabelString"); } } }
        private string driver;
        public string Driver { get => driver; set { if (driver != value) { driver = value; OnPropertyChanged("Driver"); }                    } }
        private string driverphone;
        public string Driverphone { get => driverphone; set { if (driverphone != value) { driverphone = value; OnPropertyChanged("Driverphone"); } } }
        private string marker;
        public string Marker { get => marker; set { if (marker != value) { marker = value; OnPropertyChanged("Marker"); OnPropertyChanged("LabelString"); } } }
        private string id;
        public string Id { get => id; set { if (id != value) { id = value; OnPropertyChanged("Id"); }                    } }
        private string phoneno;
        public string PhoneNo { get => phoneno; set { if (phoneno != value) { phoneno = value; OnPropertyChanged("PhoneNo"); }                    } }
        private UnitPosition unitposition;
        /// <summary>
        /// Relaying of nested events is wired only in the constructor, to the objects passed there.
        /// Update copies into those objects rather than assigning new ones through these setters,
        /// which raise nothing.
        /// </summary>
        public UnitPosition UnitPosition { get => unitposition; set { unitposition = value; }                    }
        private Status status;
        public Status Status { get => status; set { status = value; }                    }

        /// <summary>
        /// Marker "A1" and Desc "Van" give "A1 Van"; a null Marker gives " Van".
        /// </summary>
        public string LabelString => Marker + " " + Desc;

        private bool hasControlCenter;
        public bool HasControlCenter { get => hasControlCenter; set { if (hasControlCenter != value) { hasControlCenter = value; OnPropertyChanged("HasControlCenter"); } } }
        private bool hasDrivingLog;
        public bool HasDrivingLog { get => hasDrivingLog; set { if (hasDrivingLog != value) { hasDrivingLog = value; OnPropertyChanged("HasDrivingLog"); } } }

        public Unit(int no, string desc, string driver, string driverphone, string marker, string id, string phoneno, UnitPosition unitposition, Status status, bool hasControlCenter, bool hasDrivingLog)
        {
            this.no = no;
            this.desc = desc;
            this.driver = driver;
            this.driverphone = driverphone;
            this.marker = marker;
            this.id = id;
            this.phoneno = phoneno;
            this.unitposition = unitposition;
            this.status = status;
            this.hasControlCenter = hasControlCenter;
            this.hasDrivingLog = hasDrivingLog;
            // Status and UnitPosition must be non-null here, or subscribing throws
            // NullReferenceException.
            this.status.PropertyChanged += (s, e) =>
            {
                OnPropertyChanged("Status");
            };
            this.unitposition.PropertyChanged += (s, e) =>
            {
                // Per-field events from UnitPosition's own setters are ignored. Only the final
                // "Updated" raised by UnitPosition.Update is forwarded.
                if(e.PropertyName == "Updated")
                    OnPropertyChanged("UnitPosition");
            };
        }

        /// <summary>
        /// A null source is ignored. Otherwise the scalar fields are copied through their setters,
        /// so only changed ones notify, and then Status.Update and UnitPosition.Update copy the
        /// nested values in place.
        /// </summary>
        internal void Update(Unit u)
        {
            if(u == null)
                return;

            this.No = u.No;
            this.Desc = u.Desc;
            this.Driver = u.Driver;
            this.Driverphone = u.Driverphone;
            this.Marker = u.Marker;
            this.PhoneNo = u.PhoneNo;
            this.HasControlCenter = u.HasControlCenter;
            this.HasDrivingLog = u.HasDrivingLog;
            this.Status.Update(u.Status);
            this.UnitPosition.Update(u.UnitPosition);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertystr)
        {
            if(PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertystr));
        }
    }
}
