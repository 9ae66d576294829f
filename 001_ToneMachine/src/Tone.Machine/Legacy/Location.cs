/*
 * Plain value pair of two strings, one for the site and one for the place.
 */
namespace Tone.Machine.Legacy {
    public struct Location
    {
        public string site;
        public string place;
    }
}
