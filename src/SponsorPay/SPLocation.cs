/*
 * Holds a longitude and a latitude as two settable double properties.
 */
namespace SponsorPay {
    public class SPLocation
    {
        public double Long {set; get;}
        public double Lat {set; get;}
    }
}
