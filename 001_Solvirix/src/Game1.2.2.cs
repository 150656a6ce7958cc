using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Media;
using Microsoft.Kinect;
using SpriteSheetRuntime;

namespace Solvirix
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Owns the graphics device settings for the window.
        /// </summary>
        GraphicsDeviceManager graphics;
        /// <summary>
        /// All Draw methods in this class issue their sprites and text into this batch.
        /// </summary>
        SpriteBatch spriteBatch;
    }
}
