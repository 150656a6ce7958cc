/*
 * Renders the play screen through the shared spriteBatch: two dimmed background particle layers,
 * the live particles, the animated bots, each player's side panel, the centre card for the round's
 * target atom, and the two periodic-table maps. Every position is written in a 1920-wide layout
 * and multiplied by screenScale. Player 2's side mirrors player 1's by measuring offsets from x =
 * 1920 instead of 0. Sprite-sheet animations advance through DrawAnimation, using a ref timer and
 * a ref frame index, only while roundOver and paused are 0, initialized is true and freeze is
 * false. Names, symbols and stable lists are looked up by proton count, so every count that can be
 * shown must be a key of atomNames, atomSymbols, existingNeutrons and existingElectrons, or the
 * Dictionary indexer throws KeyNotFoundException. None of these methods calls Begin or End, so the
 * caller must have the batch begun.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using SpriteSheetRuntime;

namespace Solvirix
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Draws the particles to spriteBatch.
        /// </summary>
        private void DrawParticles()
        {
            // Each particle is rotated by its Angle about PARTICLE_CENTER; only the colour and the
            // size depend on its type.
            foreach (Particle p in particles)
            {
                // Electrons are drawn orange at ELECTRON_SCALE (0.5), smaller than the 0.75
                // PARTICLE_SCALE used for the other types.
                if (p.Type == ParticleID.Electron)
                {
                    spriteBatch.Draw(particleTexture, p.position, null, Color.Orange, p.Angle, PARTICLE_CENTER, ELECTRON_SCALE, SpriteEffects.None, 1.0f);
                }
                else if (p.Type == ParticleID.Neutron)
                {
                    // Neutrons are lime green, and every other type falls through to magenta.
                    // These match the colours of the Neutron, Electron and Proton rows in the side
                    // panels.
                    spriteBatch.Draw(particleTexture, p.position, null, Color.LimeGreen, p.Angle, PARTICLE_CENTER, PARTICLE_SCALE, SpriteEffects.None, 1.0f);
                }
                else
                    spriteBatch.Draw(particleTexture, p.position, null, Color.Magenta, p.Angle, PARTICLE_CENTER, PARTICLE_SCALE, SpriteEffects.None, 1.0f);
            }
        }

        /// <summary>
        /// Draws the background to spriteBatch.
        /// </summary>
        private void DrawBackground()
        {
            // bParticles1 is drawn at half brightness and half size, then bParticles2 at 0.3 of
            // both.
            DrawBackgroundLayer(bParticles1, 0.5f);
            DrawBackgroundLayer(bParticles2, 0.3f);
        }

        /// <summary>
        /// Draws one layer of background to spriteBatch.
        /// </summary>
        /// <param name="bParticles">Background particles</param>
        /// <param name="scale">Scale of the background particles</param>
        private void DrawBackgroundLayer(List<BackgroundParticle> bParticles, float scale)
        {
            Color tempColor;
            foreach (BackgroundParticle bgP in bParticles)
            {
                if (bgP.Type == ParticleID.Electron)
                {
                    tempColor = Color.Orange;
                    // Every channel, alpha included, is multiplied by scale and truncated by the
                    // byte cast. Orange (255, 165, 0, 255) at 0.5 becomes (127, 82, 0, 127), so
                    // the particle is both darker and more transparent.
                    tempColor.R = (byte)(tempColor.R * scale);
                    tempColor.G = (byte)(tempColor.G * scale);
                    tempColor.B = (byte)(tempColor.B * scale);
                    tempColor.A = (byte)(tempColor.A * scale);
                    // The size shrinks by the same factor: an electron in the 0.3 layer is drawn
                    // at 0.5 * 0.3 = 0.15.
                    spriteBatch.Draw(particleTexture, bgP.position, null, tempColor, bgP.Angle, PARTICLE_CENTER, ELECTRON_SCALE * scale, SpriteEffects.None, 1.0f);
                }
                else if (bgP.Type == ParticleID.Neutron)
                {
                    // The neutron and fallback branches repeat the same channel scaling with
                    // LimeGreen and Magenta, starting from the 0.75 base size.
                    tempColor = Color.LimeGreen;
                    tempColor.R = (byte)(tempColor.R * scale);
                    tempColor.G = (byte)(tempColor.G * scale);
                    tempColor.B = (byte)(tempColor.B * scale);
                    tempColor.A = (byte)(tempColor.A * scale);
                    spriteBatch.Draw(particleTexture, bgP.position, null, tempColor, bgP.Angle, PARTICLE_CENTER, PARTICLE_SCALE * scale, SpriteEffects.None, 1.0f);
                }
                else
                {
                    tempColor = Color.Magenta;
                    tempColor.R = (byte)(tempColor.R * scale);
                    tempColor.G = (byte)(tempColor.G * scale);
                    tempColor.B = (byte)(tempColor.B * scale);
                    tempColor.A = (byte)(tempColor.A * scale);
                    spriteBatch.Draw(particleTexture, bgP.position, null, tempColor, bgP.Angle, PARTICLE_CENTER, PARTICLE_SCALE * scale, SpriteEffects.None, 1.0f);
                }
            }
        }

        /// <summary>
        /// Draws the players to spriteBatch.
        /// </summary>
        /// <param name="time">Time since last frame</param>
        private void DrawBots(float time)
        {
            foreach (Bot b in bots)
            {
                // The sheet, frame index and timer are copied into locals because DrawAnimation
                // takes the index and timer by ref, which properties cannot be passed as. The
                // results are written back to the bot below.
                Vector2 center = b.textureCenter;
                SpriteSheet playerSheet = b.SpriteSheet;
                int playerIndex = b.SSIndex;
                float playerTimer = b.SSTimer;
                string firstIndex = b.FirstIndex;
                Color c = b.Color;
                // Once the game is initialized, a bot whose ReduceSpeedTimer differs from
                // gameStart is tinted slate grey; a timer equal to gameStart keeps the bot's own
                // colour.
                if (b.ReduceSpeedTimer != gameStart && initialized)
                    c = Color.SlateGray;

                int animationFPS = 0;// used for sprite sheet framerate
                int totalFrames = 60;// used for sprite sheet framerate
                // Animation advances only while no round is over, the game is not paused,
                // initialization is done and play is not frozen. Otherwise DrawAnimation is
                // skipped and the bot keeps showing its current frame.
                if (roundOver == 0 && paused == 0 && initialized && !freeze)
                {
                    // The frame rate follows the bot's speed by exact float comparison. At 6
                    // (BOT_SPEED) it plays at 90 through the NINTY_DEGREES constant, at 3
                    // (PENALTY_BOT_SPEED) at 60, and at any other speed at 30.
                    if (b.Speed == BOT_SPEED)
                        animationFPS = NINTY_DEGREES;
                    else if (b.Speed == PENALTY_BOT_SPEED)
                        animationFPS = 60;
                    else
                        animationFPS = 30;
                    if (b.SpriteSheet != null)
                    {
                        DrawAnimation(ref playerTimer, time, animationFPS, totalFrames, ref playerIndex, playerSheet, firstIndex);
                    }
                    // The write-back also runs for a bot with no sheet; its index and timer are
                    // then stored unchanged.
                    b.SSIndex = playerIndex;
                    b.SSTimer = playerTimer;
                }

                // Bots without a sprite sheet are not drawn at all. The rest are drawn at
                // BOT_SCALE, rotated by Angle about their own textureCenter.
                if (b.SpriteSheet != null)
                {
                    spriteBatch.Draw(playerSheet.Texture, b.position, playerSheet.SourceRectangle(playerIndex), c, b.Angle, center, BOT_SCALE, SpriteEffects.None, 1.0f);
                }
            }
        }

        /// <summary>
        /// Draws the display interface to spriteBatch.
        /// </summary>
        /// <param name="time">Time since last frame</param>
        private void DrawDisplay(float time)
        {
            // Both side panels are drawn first, then the centre card, which describes the round's
            // target atom from the protons, neutrons and electrons fields.
            foreach (Bot b in bots)
            {
                DrawPlayerDisplay(b, time);
            }

            // (960, 120) lies on the horizontal middle of the 1920 layout, and the box is anchored
            // there through BOX_LARGE_CENTER.
            spriteBatch.Draw(boxLargeBackTexture, new Vector2(960, 120) * screenScale, null, Color.White, 0.0f, BOX_LARGE_CENTER, screenScale, SpriteEffects.None, 1.0f);
            // In challenge mode the two win counts sit either side of the middle, at x 815 and
            // 1105. Each is centred on its point by passing half its measured size as the origin.
            if (challenge)
            {
                spriteBatch.DrawString(font, player1Wins.ToString(), new Vector2(815 * screenScale, 125 * screenScale), Color.White, 0.0f, font.MeasureString(player1Wins.ToString()) / 2, screenScale, SpriteEffects.None, 0.0f);
                spriteBatch.DrawString(font, player2Wins.ToString(), new Vector2(1105 * screenScale, 125 * screenScale), Color.White, 0.0f, font.MeasureString(player2Wins.ToString()) / 2, screenScale, SpriteEffects.None, 0.0f);
                spriteBatch.Draw(boxCenterChallengeTexture, new Vector2(960, 120) * screenScale, null, Color.White, 0.0f, BOX_MIDDLE_CENTER, screenScale, SpriteEffects.None, 0.0f);
            }
            else
            {
                spriteBatch.Draw(boxCenterTexture, new Vector2(960, 120) * screenScale, null, Color.White, 0.0f, BOX_MIDDLE_CENTER, screenScale, SpriteEffects.None, 0.0f);
            }

            // This is the card's top-left corner. The offsets below place text inside a 180 by 224
            // layout area measured from this corner.
            Vector2 topLeft = new Vector2(870, 8) * screenScale;
            // The proton count sits in the top-left corner, inset by PERIODIC_BORDER, which
            // Initialize has already scaled.
            spriteBatch.DrawString(font, protons.ToString(), new Vector2(topLeft.X + PERIODIC_BORDER, topLeft.Y + PERIODIC_BORDER), Color.White, 0, Vector2.Zero,
                screenScale, SpriteEffects.None, 0.0f);
            // The mass number is right-aligned: its unscaled measured width is subtracted from 180
            // before scaling. For a width of 30 at screenScale 1 it starts at topLeft.X + 150 - 8.
            spriteBatch.DrawString(font, (protons + neutrons).ToString(), new Vector2(topLeft.X + (180 - font.MeasureString((protons + neutrons).ToString()).X) * screenScale - PERIODIC_BORDER,
                topLeft.Y + PERIODIC_BORDER), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0.0f);
            // The symbol is centred on x 91.5 within the card by subtracting half its measured
            // width.
            spriteBatch.DrawString(symbols, atomSymbols[protons], new Vector2(topLeft.X + (91.5f - symbols.MeasureString(atomSymbols[protons]).X / 2) * screenScale,
                topLeft.Y + 60.5f * screenScale), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0.0f);
            SpriteFont tempFont = font;
            // A name wider than five sixths of the scaled large box switches to smallFont. With a
            // 180-pixel box at screenScale 1, the limit is 150 pixels.
            if (font.MeasureString(atomNames[protons]).X * screenScale > boxLargeTexture.Width * LARGE_BOX_SCALE - boxLargeTexture.Width * LARGE_BOX_SCALE / 6)
            {
                tempFont = smallFont;
            }
            spriteBatch.DrawString(tempFont, atomNames[protons], new Vector2(topLeft.X + (91.5f - tempFont.MeasureString(atomNames[protons]).X / 2) * screenScale,
                topLeft.Y + 140 * screenScale), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0.0f);
            // A positive net charge gets a leading '+', zero gets a leading space, and a negative
            // value already carries '-' from ToString. For example, 3 protons and 2 electrons give
            // '+1', 8 and 10 give '-2', and equal counts give ' 0'.
            string charge = "";
            if (protons - electrons > 0)
                charge = "+";
            else if (protons - electrons == 0)
                charge = " ";
            charge += (protons - electrons).ToString();
            // The charge is bottom-aligned by subtracting its measured height from 224, then
            // lifted by the border.
            spriteBatch.DrawString(font, charge, new Vector2(topLeft.X + PERIODIC_BORDER, topLeft.Y + (224 - font.MeasureString(charge).Y) * screenScale - PERIODIC_BORDER), Color.White, 0,
                Vector2.Zero, screenScale, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Draws one players' display to spriteBatch.
        /// </summary>
        /// <param name="b">The bot that is being displayed</param>
        /// <param name="time">Time since last frame</param>
        private void DrawPlayerDisplay(Bot b, float time)
        {
            float startPos;
            int multiplier;
            SpriteEffects e;
            Color c;
            int wins;
            Vector2 boxTopLeft;
            Texture2D backTexture;

            // Player 1 measures every x offset from the left edge (0 - (-1) * x = x). Any other
            // player number measures it from the right edge (1920 - x) and flips the box sprites,
            // so an offset of 191 lands at 191 or at 1729.
            if (b.PlayerNumber == 1)
            {
                startPos = 0;
                multiplier = -1;

                e = SpriteEffects.None;
                c = Color.Cyan;
                wins = player1Wins;
                boxTopLeft = new Vector2(380, 8) * screenScale;
                backTexture = leftPTableBackTexture;
            }
            else
            {
                startPos = 1920;
                multiplier = 1;

                e = SpriteEffects.FlipHorizontally;
                c = Color.OrangeRed;
                wins = player2Wins;
                // For player 2 the card's left edge is 1920 - 380 - the large box's width, the
                // mirror of player 1's 380. The width is in texture pixels and is scaled together
                // with the rest.
                boxTopLeft = new Vector2(startPos - multiplier * 380 - boxLargeTexture.Width, 8) * screenScale;
                backTexture = rightPTableBackTexture;
            }
            // particle count display
            spriteBatch.Draw(boxParticleBackTexture, new Vector2(startPos - multiplier * 191, 85) * screenScale, null, Color.White, 0.0f, BOX_PARTICLE_BACK_CENTER, screenScale, e, 1.0f);
            // Three rows at y 40, 85 and 130 show the proton, neutron and electron counts, each
            // beside a box tinted in that particle's play colour. Labels and numbers use
            // SpriteEffects.None, so text stays readable on the flipped side.
            spriteBatch.Draw(boxParticleTexture, new Vector2(startPos - multiplier * 142.5f, 40) * screenScale, null, Color.Magenta, 0.0f, BOX_PARTICLE_CENTER, screenScale, e, 0.0f);
            spriteBatch.DrawString(smallFont, "Proton (+)", new Vector2(startPos - multiplier * 120, 40) * screenScale, Color.White, 0.0f, smallFont.MeasureString("Proton (+)") / 2, screenScale, SpriteEffects.None, 1.0f);
            // Counts of 100 (THREE_DIGITS) or more switch to smallerFont to fit the slot.
            SpriteFont tempFont = b.Protons < THREE_DIGITS ? smallFont : smallerFont;
            spriteBatch.DrawString(tempFont, b.Protons.ToString(), new Vector2(startPos - multiplier * 210, 40) * screenScale, Color.White, 0.0f, tempFont.MeasureString(b.Protons.ToString()) / 2, screenScale, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(boxParticleTexture, new Vector2(startPos - multiplier * 142.5f, 85) * screenScale, null, Color.LimeGreen, 0.0f, BOX_PARTICLE_CENTER, screenScale, e, 0.0f);
            spriteBatch.DrawString(smallFont, "Neutron", new Vector2(startPos - multiplier * 120, 85) * screenScale, Color.White, 0.0f, smallFont.MeasureString("Neutron") / 2, screenScale, SpriteEffects.None, 1.0f);
            tempFont = b.Neutrons < THREE_DIGITS ? smallFont : smallerFont;
            spriteBatch.DrawString(tempFont, b.Neutrons.ToString(), new Vector2(startPos - multiplier * 210, 85) * screenScale, Color.White, 0.0f, tempFont.MeasureString(b.Neutrons.ToString()) / 2, screenScale, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(boxParticleTexture, new Vector2(startPos - multiplier * 142.5f, 130) * screenScale, null, Color.Orange, 0.0f, BOX_PARTICLE_CENTER, screenScale, e, 0.0f);
            spriteBatch.DrawString(smallFont, "Electron (-)", new Vector2(startPos - multiplier * 120, 130) * screenScale, Color.White, 0.0f, smallFont.MeasureString("Electron (-)") / 2, screenScale, SpriteEffects.None, 1.0f);
            tempFont = b.Electrons < THREE_DIGITS ? smallFont : smallerFont;
            spriteBatch.DrawString(tempFont, b.Electrons.ToString(), new Vector2(startPos - multiplier * 210, 130) * screenScale, Color.White, 0.0f, tempFont.MeasureString(b.Electrons.ToString()) / 2, screenScale, SpriteEffects.None, 0.0f);
            // periodic table box
            spriteBatch.Draw(boxLargeBackTexture, new Vector2(startPos - multiplier * 470, 120) * screenScale, null, Color.White, 0.0f, BOX_LARGE_BACK_CENTER, screenScale, SpriteEffects.None, 1.0f);
            // The card repeats DrawDisplay's layout for this bot's own counts, placed at
            // boxTopLeft instead of the centre.
            spriteBatch.DrawString(font, b.Protons.ToString(), new Vector2(boxTopLeft.X + PERIODIC_BORDER, boxTopLeft.Y + PERIODIC_BORDER), Color.White, 0, Vector2.Zero,
                screenScale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(font, (b.Protons + b.Neutrons).ToString(), new Vector2(boxTopLeft.X + (180 - font.MeasureString((b.Protons + b.Neutrons).ToString()).X) * screenScale - PERIODIC_BORDER,
                boxTopLeft.Y + PERIODIC_BORDER), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0.0f);
            spriteBatch.DrawString(symbols, atomSymbols[b.Protons], new Vector2(boxTopLeft.X + (91.5f - symbols.MeasureString(atomSymbols[b.Protons]).X / 2) * screenScale,
                boxTopLeft.Y + 60.5f * screenScale), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0.0f);
            tempFont = font;
            if (font.MeasureString(atomNames[b.Protons]).X * screenScale > boxLargeTexture.Width*LARGE_BOX_SCALE - boxLargeTexture.Width*LARGE_BOX_SCALE/6)
            {
                tempFont = smallFont;
            }
            spriteBatch.DrawString(tempFont, atomNames[b.Protons], new Vector2(boxTopLeft.X + (91.5f - tempFont.MeasureString(atomNames[b.Protons]).X / 2) * screenScale,
                boxTopLeft.Y + 140 * screenScale), Color.White, 0, Vector2.Zero, screenScale, SpriteEffects.None, 0.0f);
            string charge = "";
            if (b.Protons - b.Electrons > 0)
                charge = "+";
            else if (b.Protons - b.Electrons == 0)
                charge = " ";
            charge += (b.Protons - b.Electrons).ToString();
            spriteBatch.DrawString(font, charge, new Vector2(boxTopLeft.X + PERIODIC_BORDER, boxTopLeft.Y + (224 - font.MeasureString(charge).Y) * screenScale - PERIODIC_BORDER), Color.White, 0,
                Vector2.Zero, screenScale, SpriteEffects.None, 0.0f);
            //table of elements
            spriteBatch.Draw(backTexture, new Vector2(startPos - multiplier * 191, 234.75f) * screenScale, null, Color.White, 0.0f, PTABLE_BACK_CENTER, screenScale, SpriteEffects.None, 1.0f);
            // stable/unstable determiner
            spriteBatch.Draw(boxAtomTestTexture, new Vector2(startPos - multiplier*337, 234.5f) * screenScale, null, Color.White, 0.0f, BOX_TEST_CENTER, screenScale, SpriteEffects.None, 0.0f);
            Color tempColor = Color.White;
            bool stableNeutron = false;
            bool stableElectron = false;
            bool stableAtom = false;

            // The atom counts as stable only when both the bot's neutron count and its electron
            // count are listed for its proton number. The loops scan each whole list rather than
            // stopping at a match, which gives the same result.
            foreach(int i in existingNeutrons[b.Protons])
            {
                if (i == b.Neutrons)
                    stableNeutron = true;
            }
            foreach (int i in existingElectrons[b.Protons])
            {
                if (i == b.Electrons)
                    stableElectron = true;
            }
            if (stableNeutron && stableElectron)
                stableAtom = true;

            // An unstable atom greys out the 'Stable' label rather than hiding it.
            if (!stableAtom)
                tempColor = Color.SlateGray;
            spriteBatch.DrawString(smallestFont, "Stable", new Vector2(startPos - multiplier*337, 235.0f)*screenScale, tempColor, 0.0f, smallestFont.MeasureString("Stable")/2, screenScale, SpriteEffects.None, 0.0f);

            // In quick mode, wins sets how many score marks appear, from 0 to 3, stacked at y 55,
            // 120 and 185.
            if (quick)//quick version of the game
            {
                spriteBatch.Draw(boxCenterScoreBackTexture, new Vector2(startPos - multiplier * 715, 120) * screenScale, null, Color.White, 0.0f, SCORE_BACK_CENTER, screenScale, e, 1.0f);
                // With 0, 1 or 2 wins, two animation layers play over the score back. Each layer
                // has its own timer and frame, in row 0 or 1 of the arrays and column PlayerNumber
                // - 1, so PlayerNumber must be 1 or 2. Outside active play these layers are not
                // drawn at all, unlike the bots, which keep their last frame.
                if (wins == 0)
                {
                    if (roundOver == 0 && paused == 0 && initialized && !freeze)
                    {
                        // 30 and 70 fill the frame-rate and frame-count slots that DrawBots fills
                        // with animationFPS and totalFrames.
                        DrawAnimation(ref scoreATimer[0, b.PlayerNumber - 1], time, 30, 70, ref scoreAIndex[0, b.PlayerNumber - 1], scoreABackSheet, "scoreA_00000");
                        spriteBatch.Draw(scoreABackSheet.Texture, new Vector2(startPos - multiplier * 715, 120) * screenScale, scoreABackSheet.SourceRectangle(scoreAIndex[0, b.PlayerNumber - 1]), c, 0.0f, SCORE_BACK_CENTER, screenScale, e, 0.0f);
                        DrawAnimation(ref scoreATimer[1, b.PlayerNumber - 1], time, 30, 70, ref scoreAIndex[1, b.PlayerNumber - 1], scoreABackSheet, "scoreA_00000");
                        spriteBatch.Draw(scoreABackSheet.Texture, new Vector2(startPos - multiplier * 715, 120) * screenScale, scoreABackSheet.SourceRectangle(scoreAIndex[1, b.PlayerNumber - 1]), c, 0.0f, SCORE_BACK_CENTER, screenScale, e, 0.0f);
                    }
                }
                if (wins == 1)
                {
                    spriteBatch.Draw(scoreTexture, new Vector2(startPos - multiplier * 830, 55) * screenScale, null, c, 0.0f, SCORE_CENTER, screenScale, SpriteEffects.None, 0.0f);
                    if (roundOver == 0 && paused == 0 && initialized && !freeze)
                    {
                        DrawAnimation(ref scoreBTimer[0, b.PlayerNumber - 1], time, 30, 70, ref scoreBIndex[0, b.PlayerNumber - 1], scoreBBackSheet, "scoreB_00000");
                        spriteBatch.Draw(scoreBBackSheet.Texture, new Vector2(startPos - multiplier * 715, 120) * screenScale, scoreBBackSheet.SourceRectangle(scoreBIndex[0, b.PlayerNumber - 1]), c, 0.0f, SCORE_BACK_CENTER, screenScale, e, 0.0f);
                        DrawAnimation(ref scoreBTimer[1, b.PlayerNumber - 1], time, 30, 70, ref scoreBIndex[1, b.PlayerNumber - 1], scoreBBackSheet, "scoreB_00000");
                        spriteBatch.Draw(scoreBBackSheet.Texture, new Vector2(startPos - multiplier * 715, 120) * screenScale, scoreBBackSheet.SourceRectangle(scoreBIndex[1, b.PlayerNumber - 1]), c, 0.0f, SCORE_BACK_CENTER, screenScale, e, 0.0f);
                    }
                }
                if (wins == 2)
                {
                    spriteBatch.Draw(scoreTexture, new Vector2(startPos - multiplier * 830, 55) * screenScale, null, c, 0.0f, SCORE_CENTER, screenScale, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(scoreTexture, new Vector2(startPos - multiplier * 830, 120) * screenScale, null, c, 0.0f, SCORE_CENTER, screenScale, SpriteEffects.None, 0.0f);
                    if (roundOver == 0 && paused == 0 && initialized && !freeze)
                    {
                        DrawAnimation(ref scoreCTimer[0, b.PlayerNumber - 1], time, 30, 70, ref scoreCIndex[0, b.PlayerNumber - 1], scoreCBackSheet, "scoreC_00000");
                        spriteBatch.Draw(scoreCBackSheet.Texture, new Vector2(startPos - multiplier * 715, 120) * screenScale, scoreCBackSheet.SourceRectangle(scoreCIndex[0, b.PlayerNumber - 1]), c, 0.0f, SCORE_BACK_CENTER, screenScale, e, 0.0f);
                        DrawAnimation(ref scoreCTimer[1, b.PlayerNumber - 1], time, 30, 70, ref scoreCIndex[1, b.PlayerNumber - 1], scoreCBackSheet, "scoreC_00000");
                        spriteBatch.Draw(scoreCBackSheet.Texture, new Vector2(startPos - multiplier * 715, 120) * screenScale, scoreCBackSheet.SourceRectangle(scoreCIndex[1, b.PlayerNumber - 1]), c, 0.0f, SCORE_BACK_CENTER, screenScale, e, 0.0f);
                    }
                }
                // At 3 wins all three marks are shown and no animation plays.
                if (wins == 3)
                {
                    spriteBatch.Draw(scoreTexture, new Vector2(startPos - multiplier * 830, 55) * screenScale, null, c, 0.0f, SCORE_CENTER, screenScale, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(scoreTexture, new Vector2(startPos - multiplier * 830, 120) * screenScale, null, c, 0.0f, SCORE_CENTER, screenScale, SpriteEffects.None, 0.0f);
                    spriteBatch.Draw(scoreTexture, new Vector2(startPos - multiplier * 830, 185) * screenScale, null, c, 0.0f, SCORE_CENTER, screenScale, SpriteEffects.None, 0.0f);
                }
            }
            else if (challenge)
            {
                // Challenge mode draws its own back and two idle layers at 30 fps over 88 frames,
                // under the same active-play condition. When neither quick nor challenge is set,
                // no score area is drawn.
                spriteBatch.Draw(boxCenterChallengeBackTexture, new Vector2(startPos - multiplier * 715, 120) * screenScale, null, Color.White, 0.0f, CHALLENGE_BACK_CENTER, screenScale, e, 1.0f);
                if (roundOver == 0 && paused == 0 && initialized && !freeze)
                {
                    DrawAnimation(ref idleChallengeTimer[0, b.PlayerNumber - 1], time, 30, 88, ref idleChallengeIndex[0, b.PlayerNumber - 1], idleChallengeSheet, "scoreChallenge_00000");
                    spriteBatch.Draw(idleChallengeSheet.Texture, new Vector2(startPos - multiplier * 715, 120) * screenScale, idleChallengeSheet.SourceRectangle(idleChallengeIndex[0, b.PlayerNumber - 1]), c, 0.0f, SCORE_BACK_CENTER, screenScale, e, 0.0f);
                    DrawAnimation(ref idleChallengeTimer[1, b.PlayerNumber - 1], time, 30, 88, ref idleChallengeIndex[1, b.PlayerNumber - 1], idleChallengeSheet, "scoreChallenge_00000");
                    spriteBatch.Draw(idleChallengeSheet.Texture, new Vector2(startPos - multiplier * 715, 120) * screenScale, idleChallengeSheet.SourceRectangle(idleChallengeIndex[1, b.PlayerNumber - 1]), c, 0.0f, SCORE_BACK_CENTER, screenScale, e, 0.0f);
                }
            }

            // The large box frame is drawn last, tinted cyan or orange-red, on top of the card in
            // the player's colour.
            spriteBatch.Draw(boxLargeTexture, new Vector2(startPos - multiplier * 470, 120) * screenScale, null, c, 0.0f, BOX_LARGE_CENTER, screenScale, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Draws the periodic map to spriteBatch.
        /// </summary>
        private void DrawMap()
        {
            // The map is 4 rows by 8 columns. For every cell, each bot draws into its own copy of
            // the map, at x 25 for player 1 and x 1676 for the other, both scaled.
            int nrows = periodicMap.GetLength(0);
            int ncols = periodicMap.GetLength(1);
            for (int i = 0; i < nrows; i++)
            {
                for (int k = 0; k < ncols; k++)
                {
                    Color boxSquareColor;
                    foreach (Bot b in bots)
                    {
                        float startPos;
                        if (b.PlayerNumber == 1)
                            startPos = 25 * screenScale;
                        else
                            startPos = 1676 * screenScale;

                        // Every non-empty cell gets a faint white tile: filled for the round's
                        // target element, outlined for all others.
                        if (periodicMap[i, k] != 0)
                        {
                            Texture2D temp;
                            if (periodicMap[i, k] == protons)
                                temp = boxFillTexture;
                            else
                                temp = boxOutlineTexture;
                            // Each step subtracts 4 pixels of width and 2 of height from the
                            // texture size before scaling, so neighbouring tiles overlap by that
                            // much. Rows start at y 175, and PERIODIC_MAP_SCALE draws the tiles at
                            // half layout size.
                            spriteBatch.Draw(temp, new Vector2(startPos + k * ((boxOutlineTexture.Width - 4) * PERIODIC_MAP_SCALE), 175 * screenScale + i * ((boxOutlineTexture.Height - 2) * PERIODIC_MAP_SCALE)), null, new Color(250, 250, 250, 150), 0.0f, new Vector2(0f, 0f), PERIODIC_MAP_SCALE, SpriteEffects.None, 0.0f);
                        }

                        if (periodicMap[i, k] > 0)
                        {
                            // A cell is filled in the player's colour at alpha 100 (THREE_DIGITS
                            // cast to byte) when the bot has at least that many protons. A bot
                            // with 6 protons therefore covers cells 1 to 6.
                            if (b.Protons >= periodicMap[i, k])
                            {
                                if (b.PlayerNumber == 1)
                                {
                                    boxSquareColor = Color.Cyan;
                                    boxSquareColor.A = (byte)THREE_DIGITS;
                                }
                                else
                                {
                                    boxSquareColor = Color.OrangeRed;
                                    boxSquareColor.A = (byte)THREE_DIGITS;
                                }
                                spriteBatch.Draw(boxFillTexture, new Vector2(startPos + k * ((boxFillTexture.Width - 4) * PERIODIC_MAP_SCALE), 175 * screenScale + i * ((boxFillTexture.Height - 2) * PERIODIC_MAP_SCALE)), null, boxSquareColor, 0.0f, new Vector2(0f, 0f), PERIODIC_MAP_SCALE, SpriteEffects.None, 1.0f);
                            }
                        }
                    }
                }

            }
        }
    }
}
