/*
 * Holds one atom's descriptive text (physical state, appearance, melting and boiling points, and
 * three free-form facts) keyed by an integer id, and declares an enum of three particle kinds
 * beside it. Every value is supplied through the constructor and exposed by a read-write property
 * with no checks.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Solvirix
{
    /// <summary>
    /// Members get the default underlying values 0, 1 and 2 in declaration order, so reordering
    /// them changes their integer values.
    /// </summary>
    public enum ParticleID { Electron, Neutron, Proton };
    class AtomFacts
    {
        private int atomID;
        private string state;
        private string appearance;
        /// <summary>
        /// Melting and boiling points are plain strings, so whatever text and units the caller
        /// passes are returned exactly as given, with no numeric handling.
        /// </summary>
        private string melting;
        private string boiling;
        private string fact1;
        private string fact2;
        private string fact3;

        public int AtomID
        {
            get { return atomID; }
            set { atomID = value; }
        }

        public string State
        {
            get { return state; }
            set { state = value; }
        }

        public string Appearance
        {
            get { return appearance; }
            set { appearance = value; }
        }

        public string Melting
        {
            get { return melting; }
            set { melting = value; }
        }

        public string Boiling
        {
            get { return boiling; }
            set { boiling = value; }
        }

        public string Fact1
        {
            get { return fact1; }
            set { fact1 = value; }
        }

        public string Fact2
        {
            get { return fact2; }
            set { fact2 = value; }
        }

        public string Fact3
        {
            get { return fact3; }
            set { fact3 = value; }
        }

        /// <summary>
        /// Arguments are stored as given, in parameter order, so null or empty strings are accepted
        /// and later returned unchanged.
        /// </summary>
        public AtomFacts(int atomID, string state, string appearance, string melting, string boiling, string fact1, string fact2, string fact3)
        {
            this.atomID = atomID;
            this.state = state;
            this.appearance = appearance;
            this.melting = melting;
            this.boiling = boiling;
            this.fact1 = fact1;
            this.fact2 = fact2;
            this.fact3 = fact3;
        }
    }
}
