/*
 * Holds one snapshot of a unit's telemetry: speed, satellite count, heading, height, ignition,
 * trip, battery values and one switch input. Each property raises PropertyChanged under its own
 * literal name, and only when its value actually changes. Update copies another snapshot in
 * through the setters, so each changed value raises its own event and unchanged values stay
 * silent. Unit listens to these events and re-raises every one of them as a single "Status"
 * change.
 */
namespace Shared.Model
{
    using System.ComponentModel;

    public class Status : INotifyPropertyChanged
    {
        private int speed;
        /// <summary>
        /// Each setter follows the same pattern: compare, store, then notify with a hard-coded name
        /// that must match the property name.
        /// </summary>
        public int Speed { get => speed; set { if (speed != value) { speed = value; OnPropertyChanged("Speed"); } } }
        private int sat;
        public int Sat { get => sat; set { if (sat != value) { sat = value; OnPropertyChanged("Sat"); } } }
        private int heading;
        public int Heading { get => heading; set { if (heading != value) { heading = value; OnPropertyChanged("Heading"); } } }
        private int height;
        public int Height { get => height; set { if (height != value) { height = value; OnPropertyChanged("Height"); } } }
        private bool ignition;
        public bool Ignition { get => ignition; set { if (ignition != value) { ignition = value; OnPropertyChanged("Ignition"); } } }
        private int trip;
        public int Trip { get => trip; set { if (trip != value) { trip = value; OnPropertyChanged("Trip"); } } }
        private double battery;
        /// <summary>
        /// Battery is a double compared exactly, so even a tiny difference in a new reading raises
        /// a notification.
        /// </summary>
        public double Battery { get => battery; set { if (battery != value) { battery = value; OnPropertyChanged("Battery"); } } }
        private int battpro;
        public int BattPro { get => battpro; set { if (battpro != value) { battpro = value; OnPropertyChanged("BattPro"); } } }
        private bool sw_input1;
        public bool SW_Input1 { get => sw_input1; set { if (sw_input1 != value) { sw_input1 = value; OnPropertyChanged("SW_Input1"); } } }
        public Status(int speed, int sat, int heading, int height, bool ignition, int trip, double battery, int battpro, bool sw_input1)
        {
            this.speed = speed;
            this.sat = sat;
            this.heading = heading;
            this.height = height;
            this.ignition = ignition;
            this.trip = trip;
            this.battery = battery;
            this.battpro = battpro;
            // Unlike the other arguments, this one goes through its setter. No handler exists
            // during construction, so nothing is notified.
            this.SW_Input1 = sw_input1;
        }

        /// <summary>
        /// Copies field by field, so handlers can see a partly updated object between events. A
        /// null argument throws NullReferenceException on the first read.
        /// </summary>
        internal void Update(Status status)
        {
            this.Speed = status.Speed;
            this.Sat = status.Sat;
            this.Heading = status.Heading;
            this.Height = status.Height;
            this.Ignition = status.Ignition;
            this.Trip = status.Trip;
            this.Battery = status.Battery;
            this.BattPro = status.BattPro;
            this.SW_Input1 = status.SW_Input1;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertystr)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertystr));
        }
    }
}
