/*
 * Holds a named, timestamped route whose line parts come from KML text. Assigning a different
 * string to KML stores it and passes it, together with this route, to Dao.ParseKML. The
 * constructor starts Lines as an empty list, and only code in the same assembly can replace it.
 */
namespace Shared.Model
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Shared.Daos;

    public class Route : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public System.DateTime Timestamp { get; set; }

        public Route()
        {
            Lines = new List<Dao.LinePart>();
        }
        
        private string kml;
        public string KML
        { 
            get => this.kml; 
            set
            {
                // Assigning the same string again skips the parse. Assigning null while the field
                // is still null does too.
                if(kml != value)
                {
                    this.kml = value;
                    Dao.ParseKML(kml, this);
                }
            }
        }
        public List<Dao.LinePart> Lines { get; internal set; }
    }
}
