/*
 * Runs per-frame gameplay for two players tracked as Kinect skeletons: gesture menus for pause,
 * game over and character choice, the tutorial stages, round end, and bots collecting moving
 * particles. The right forearm's angle from RightForearmAngle both picks options and steers bots,
 * and holding the left hand above the left shoulder confirms. Methods pass control only through
 * shared fields such as paused, roundOver, gameOver, mission and the tutorial counters. Timers use
 * DateTime.MinValue or gameStart to mean not running. Collected particles raise a bot's counts
 * toward targets from ResetQuick or ResetChallenge, and matching all three wins the round.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Microsoft.Research.Kinect.Nui;

namespace Solvirix
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Reads the pause menu choice from the player who paused. The right forearm pointing down
        /// (between 120° and 240°) marks quit. The right hand above the right shoulder with the
        /// forearm up (above 300° or below 60°) marks resume. Anything else marks neither. A held
        /// left hand then confirms the marked choice.
        /// </summary>
        private void Pause()
        {
          foreach ( Player p in players.Values ){
            if ( paused == p.PlayerNumber ){
              JointsCollection pjoints = p.Skeleton.Joints;
              
              // While resetGesture is set and the left hand is still raised, the method returns,
              // so a hand left up from the previous screen cannot confirm here. The first frame
              // with the left hand down clears the flag.
              if ( resetGesture ) {
                  if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) )
                      return;
                  else resetGesture = false;
              }
            
              float rightAngle = RightForearmAngle( pjoints );
            
              if ( rightAngle > MathHelper.ToRadians( 120 ) && rightAngle < MathHelper.ToRadians( 240 ) )
              {
                  quit = true;
                  resume = false;
              }
              else if( ( (pjoints[ JointID.HandRight ].Position.Y) > ( pjoints[ JointID.ShoulderRight ].Position.Y ) ) &&
                        ( ( rightAngle > MathHelper.ToRadians( 300 ) ) || rightAngle < MathHelper.ToRadians( 60 ) ) )
              {
                  resume = true;
                  quit = false;
              }
              else {
                  quit = false;
                  resume = false;
              }
            
              // playersDetected holds when the left hand went up, or DateTime.MinValue while it is
              // down. Lowering the hand resets it, so the hold must last more than 1 second
              // without a break. If neither choice is marked when the second passes, the timer
              // keeps running, and the choice is taken on the first frame the right arm enters a
              // zone.
              if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) ){
                  if ( playersDetected == DateTime.MinValue ) {
                      playersDetected = DateTime.Now;
                      }
               
                  if ( ( playersDetected != DateTime.MinValue ) && 
                      DateTime.Now.Subtract( playersDetected ).TotalSeconds > 1 ) {         
                  
                      // Resume clears paused and asks for the load screen back into play. The hold
                      // timer is cleared so the next gesture starts from zero.
                      if ( resume ){
                          paused = 0;
                          resume = false;
                          menuToLoad = true;
                          menuToLoadIndex = 0;
                          pauseToLoad = true;
                          playersDetected = DateTime.MinValue;
						  menuMoveDownSound.Play();
                      }
                   
                      // Quit returns to the menu. It clears every mode flag, both win counts and
                      // the challenge level, and pauses the background music if it is playing.
                      if( quit ){
                          menuToLoad = true;
                          menuToLoadIndex = 0;
                          pauseToMenu = true;
                          paused = 0;
                          started = false;
                          tutorial = false;
                          quick = false;
                          challenge = false;
                          player1Wins = 0;
                          player2Wins = 0;
                          challengeLevel = 0;
                          pauseBoxIndex = 0;
                          playersDetected = DateTime.MinValue;
     					  menuMoveDownSound.Play();
                          
                          if (background.IsPlaying == true)
                              background.Pause();

                          // Fresh bots for player numbers 1 and 2 drop the characters and counts
                          // of the abandoned game.
                          bots = new Bot[]{ new Bot(1) ,
                                            new Bot(2) };

                          ResetParticles();
                      }
                  }
              }
              else{
                  playersDetected = DateTime.MinValue;
              }
            }//if playerNum == paused
          }//foreach
        }
        
        /// <summary>
        /// Runs while a round has been won. On the first call it records the end time and plays the
        /// end sound. More than 3 seconds later it resets bots and particles, then either sets up
        /// the next round or decides the game.
        /// </summary>
        private void RoundOver()
        {
            // roundEnd equals gameStart whenever no round-end time has been recorded, so only the
            // first call of each round end takes this branch.
            if ( roundEnd == gameStart ){
                roundEnd  = DateTime.Now;
				roundEndSound.Play();
            }
            
            if ( DateTime.Now.Subtract( roundEnd ).TotalSeconds > 3 )
            {
              roundWonIndex = 0;
              challengeWonIndex = 0;
              
              ResetBotsPosition();
              ResetParticles();
                  
              Random rand = new Random();
              
              if ( challenge == true ){
                  challengeLevel++;
                
                  // The last LEVEL entry is only an upper bound for ResetChallenge's range, which
                  // reads LEVEL[challengeLevel + 1]. So the game ends once challengeLevel reaches
                  // LEVEL.Length - 1, unless the wins are tied: then the last level is played again.
                  if ( challengeLevel >= ( LEVEL.Length - 1 ) ){
                      if ( player1Wins > player2Wins )
                          gameOver = 1;
                      else if ( player2Wins > player1Wins )
                          gameOver = 2;
                      else{
                          tieGame = 0;
                          challengeLevel = LEVEL.Length - 2;
                          ResetChallenge( rand );
                      }
                  }
                  else
                      ResetChallenge( rand );
              }
              else{
                  // Quick games go to the first player with 3 wins. ResetQuick still runs then,
                  // but mission stays false because gameOver is no longer 0. Example: wins of 3
                  // and 1 give gameOver 1.
                  if ( player1Wins >= 3 )
                      gameOver = 1;
                  else if ( player2Wins >= 3 )
                      gameOver = 2;
                  
                  ResetQuick( rand );
              }                  
              // Putting roundEnd back to gameStart re-arms the first-call branch for the next
              // round end. resetGesture makes the next gesture screen wait for a lowered left
              // hand.
              roundOver = 0;
              roundEnd = gameStart;
              resetGesture = true;
              
              if ( gameOver == 0 )
                  mission = true;
            }
        }
        
        /// <summary>
        /// Lets the player numbered selectingCharacter pick one of four characters by pointing the
        /// right forearm, and confirms by holding the left hand up. Each confirmation passes the
        /// turn to the next player, and after player 2 characterSelected is set.
        /// </summary>
        private void CharacterSelection()
        {
            foreach ( Player p in players.Values ){
                if ( p.PlayerNumber == selectingCharacter ){
                    JointsCollection pjoints = p.Skeleton.Joints;
                    if ( resetGesture ) {
                        if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) )
                            return;
                        else resetGesture = false;
                    }
                    
                    // pre names the character highlighted on the previous frame. The menu sound
                    // plays only when that highlight changes, so it lags the arm by one frame.
                    string pre = "";
                    
                    if ( charZoom == true )
                        pre = "zoom";
                    else if ( charNibble == true )
                        pre = "nibble";
                    else if ( charDwarfish == true )
                        pre = "dwarfish";
                    else if ( charBot4 == true )
                        pre = "bot4";
                    
                    if ( pre != "" ){
                        if ( pre != charCurrent ){
                            charCurrent = pre;
                            menuSound.Play();
                        }
                    }
                    
                    float rightAngle = RightForearmAngle( pjoints );
                    
                    // Four 90° sectors of the forearm angle: bot4 up, nibble 45° to 135°, dwarfish
                    // down at 135° to 225°, and zoom 225° to 315°. Because bot4 wraps through 0,
                    // it is split into below 45° and 315° to 360°.
                    float minDwarfish = MathHelper.ToRadians( 135 );
                    float maxDwarfish = MathHelper.ToRadians( 225 );
                    float maxBot4 = MathHelper.ToRadians( 45 );
                    float maxBot4Two = MathHelper.ToRadians( 360 );
                    float minBot4Two = MathHelper.ToRadians( 315 );
                    float maxZoom = MathHelper.ToRadians( 315 );
                    float minZoom = MathHelper.ToRadians( 225 );
                    float minNibble = MathHelper.ToRadians( 45 );
                    float maxNibble = MathHelper.ToRadians( 135 );
                    
                    // The sector highlighted last frame is widened by TARGETING_THRESHOLD on each
                    // side, so an arm resting on a boundary does not flicker between two
                    // characters. Its flag is cleared here, and every flag is then set again from
                    // the current angle.
                    if ( charNibble == true ){
                        minNibble -= TARGETING_THRESHOLD;
                        maxNibble += TARGETING_THRESHOLD;
                        charNibble = false;
                    }
                    else if ( charZoom == true ){
                        maxZoom += TARGETING_THRESHOLD;
                        minZoom -= TARGETING_THRESHOLD;
                        charZoom = false;
                    }
                    else if ( charDwarfish == true ){
                        minDwarfish -= TARGETING_THRESHOLD;
                        maxDwarfish += TARGETING_THRESHOLD;
                        charDwarfish = false;
                    }
                    else if ( charBot4 == true ){
                        maxBot4 += TARGETING_THRESHOLD;
                        minBot4Two -= TARGETING_THRESHOLD;
                        charBot4 = false;
                    }
                        
                    // The strict comparisons leave exact boundary angles unselected. A widened
                    // sector overlaps its neighbours, so two flags can be set at once.
                    if ( rightAngle > minDwarfish && rightAngle < maxDwarfish ) 
                        charDwarfish = true;
                    if ( ( rightAngle < maxBot4Two && rightAngle > minBot4Two ) || rightAngle < maxBot4 )
                        charBot4 = true;
                    if ( rightAngle > minZoom && rightAngle < maxZoom )
                        charZoom = true;
                    if ( rightAngle > minNibble && rightAngle < maxNibble )
                        charNibble = true;
                    
                    // When the highlighted character is still inside its widened sector, the two
                    // sectors next to it are cleared, so the highlight stays put until the arm
                    // clearly leaves. Example with a threshold of 10°: current nibble, angle 140°.
                    // Nibble (35° to 145°) and dwarfish both match, and dwarfish is cleared.
                    if ( charCurrent == "nibble" && charNibble == true ){
                        charDwarfish = false;
                        charBot4 = false;
                    }
                    else if ( charCurrent == "zoom" && charZoom == true ){
                        charDwarfish = false;
                        charBot4 = false;
                    }
                    else if ( charCurrent == "dwarfish" && charDwarfish == true ){
                        charZoom = false;
                        charNibble = false;
                    }
                    else if ( charCurrent == "bot4" && charBot4 == true ){
                        charZoom = false;
                        charNibble = false;
                    }
                    
                    if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) ){
                        if ( playersDetected == DateTime.MinValue ) {
                            playersDetected = DateTime.Now;
                        }
                
                        if ( ( playersDetected != DateTime.MinValue ) && 
                            DateTime.Now.Subtract( playersDetected ).TotalSeconds > 1 ) {
                            
                            // If more than one flag is still set, the first in the order zoom,
                            // nibble, bot4, dwarfish wins. The chosen sprite sheet, animation
                            // state, centre, bounds, offset and first frame are copied onto the
                            // bot with this player's number.
                            if ( charZoom == true )
                                foreach ( Bot b in bots ){
                                    if ( b.PlayerNumber == p.PlayerNumber ){
                                        b.SpriteSheet = botTailSheet;
                                        b.SSIndex = botTailIndex;
                                        b.SSTimer = botTailTimer;
                                        b.textureCenter = BOT_TAIL_CENTER;
                                        b.BoundSize = BOT_TAIL_BOUNDS;
                                        b.Offset = BOT_TAIL_OFFSET;
                                        b.FirstIndex = botTailFirstIndex;
                                    }
                                }
                            else if ( charNibble == true )
                                foreach ( Bot b in bots ){
                                    if ( b.PlayerNumber == p.PlayerNumber ){
                                        b.SpriteSheet = botHamSheet;
                                        b.SSIndex = botHamIndex;
                                        b.SSTimer = botHamTimer;
                                        b.textureCenter = BOT_HAM_CENTER;
                                        b.BoundSize = BOT_HAM_BOUNDS;
                                        b.Offset = BOT_HAM_OFFSET;
                                        b.FirstIndex = botHamFirstIndex;
                                    }
                                }
                            else if ( charBot4 == true )
                                foreach ( Bot b in bots ){
                                    if ( b.PlayerNumber == p.PlayerNumber ){
                                        b.SpriteSheet = botTapSheet;
                                        b.SSIndex = botTapIndex;
                                        b.SSTimer = botTapTimer;
                                        b.textureCenter = BOT_TAP_CENTER;
                                        b.BoundSize = BOT_TAP_BOUNDS;
                                        b.Offset = BOT_TAP_OFFSET;
                                        b.FirstIndex = botTapFirstIndex;
                                    }
                                }
                            else if ( charDwarfish == true )
                                foreach ( Bot b in bots ){
                                    if ( b.PlayerNumber == p.PlayerNumber ){
                                        b.SpriteSheet = botBiscSheet;
                                        b.SSIndex = botBiscIndex;
                                        b.SSTimer = botBiscTimer;
                                        b.textureCenter = BOT_BISC_CENTER;
                                        b.BoundSize = BOT_BISC_BOUNDS;
                                        b.Offset = BOT_BISC_OFFSET;
                                        b.FirstIndex = botBiscFirstIndex;
                                    }
                                }
                            
                            // With no character highlighted, the completed hold does nothing and
                            // its timer keeps running. Otherwise the next player takes over, and
                            // resetGesture makes that player lower the left hand first.
                            if ( ( charZoom || charNibble || charDwarfish || charBot4 ) ){
                                selectingCharacter++;
                                resetGesture = true;
                                menuToLoad = true;
                                menuToLoadIndex = 0;
                                menuMoveDownSound.Play();
                                playersDetected = DateTime.MinValue;
                            }
                        }
                    }
                    else{
                        playersDetected = DateTime.MinValue;
                    }
                }
            }//foreach
            
            // GameOver sets selectingCharacter back to 1, so it passes 2 only after both players
            // have confirmed.
            if ( selectingCharacter > 2 ){
                characterSelected = true;
            }
        }
        
        /// <summary>
        /// Waits until both tracked players hold their left hands above their shoulders together
        /// for more than 1 second, then leaves the mission screen and starts the load into play.
        /// </summary>
        private void MissionStatement()
        {
            // With fewer than two tracked players nothing happens, so one player cannot start a
            // round alone.
            if ( players.Keys.Count >= 2 )
            {              
              foreach ( Player p in players.Values ){
                  JointsCollection pjoints = p.Skeleton.Joints;
                  
                  if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) ){
                      if ( p.PlayerNumber == 1 ){
                          player1Ready = true;
                      }
                      else{
                          player2Ready = true;
                      }
                  }
                  else{
                      if ( p.PlayerNumber == 1 ){
                          player1Ready = false;
                      }
                      else{
                          player2Ready = false;
                      }
                  }
              }
              
              // The ready flags are rewritten for every player each frame, so either hand dropping
              // resets the shared hold timer.
              if ( player1Ready == true && player2Ready == true ){
                  if ( playersDetected == DateTime.MinValue ) {
                      playersDetected = DateTime.Now;
                  }
              
                  if ( ( playersDetected != DateTime.MinValue ) && 
                      DateTime.Now.Subtract( playersDetected ).TotalSeconds > 1 ) {
                      playersDetected = DateTime.MinValue;
                      mission = false;
                      missionToLoad = true;
                      loadToMissionIndex = 25;
				  	  menuMoveDownSound.Play();
                      }
              }
              else{
                  playersDetected = DateTime.MinValue;
              }
            }
        }
        
        /// <summary>
        /// Shows the game-over menu to the winner, whose number is in gameOver, with the same quit
        /// and resume gestures as Pause. Resume starts a new game of the same mode from character
        /// selection. Quit goes back to the main menu.
        /// </summary>
        private void GameOver()
        {
          // Wins and challenge level are zeroed on every call, so a new game started either way
          // begins with no wins at level 0.
          player1Wins = 0;
          player2Wins = 0;
          challengeLevel = 0;
              
          foreach ( Player p in players.Values ){
           if ( p.PlayerNumber == gameOver ){
            JointsCollection pjoints = p.Skeleton.Joints;
            
              if ( resetGesture ) {
                  if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) )
                      return;
                  else resetGesture = false;
              }
            
            float rightAngle = RightForearmAngle( pjoints );
            
            if ( rightAngle > MathHelper.ToRadians( 120 ) && rightAngle < MathHelper.ToRadians( 240 ) )
            {
                quit = true;
                resume = false;
                Trace.WriteLine("Arm is Down");
            }
            else if( ( (pjoints[ JointID.HandRight ].Position.Y) > ( pjoints[ JointID.ShoulderRight ].Position.Y ) ) &&
                      ( ( rightAngle > MathHelper.ToRadians( 300 ) ) || rightAngle < MathHelper.ToRadians( 60 ) ) )
            {
                resume = true;
                quit = false;
                Trace.WriteLine("Arm is Up");
                Trace.WriteLine(rightAngle);
            }
            else {
                quit = false;
                resume = false;
            }
            
            if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) ){
                if ( playersDetected == DateTime.MinValue ) {
                    playersDetected = DateTime.Now;
                    }
                 
                if ( ( playersDetected != DateTime.MinValue ) && 
                    DateTime.Now.Subtract( playersDetected ).TotalSeconds > 1 ) {
                    
                    // Once the hold passes 1 second, the background music is paused whatever the
                    // choice, even if neither zone is marked.
                    if ( background.IsPlaying == true )
                        background.Pause();
                        
                    // A new game of the same mode: new bots at their start positions, character
                    // selection from player 1, and the mission screen again. Round targets come
                    // from ResetQuick when quick is set, otherwise from ResetChallenge at level 0.
                    if ( resume ){
                        gameOver = 0;
                        menuToLoad = true;
                        menuToLoadIndex = 0;
					    menuMoveDownSound.Play();
                        characterSelected = false;
                        selectingCharacter = 1;
                        resetGesture = true;
                        mission = true;
                        quit = false;
                        resume = false;
                        playersDetected = DateTime.MinValue;
                        
                        bots = new Bot[]{ new Bot(1) ,
                                    new Bot(2) };
                        ResetBotsPosition();
                        ResetParticles();
                        
                        Random rand = new Random();
                        if ( quick == true )
                            ResetQuick( rand );
                        else
                            ResetChallenge( rand );
                    }
                    
                    // Quit clears the game mode flags and returns to the main menu with fresh bots
                    // and no particles.
                    if( quit ){
                        quit = false;
                        gameOver = 0;
                        menuToLoad = true;
                        menuToLoadIndex = 0;
                        pauseToMenu = true;
					    menuMoveDownSound.Play();
                        started = false;
                        quick = false;
                        challenge = false;
                        playersDetected = DateTime.MinValue;
                        
                        bots = new Bot[]{ new Bot(1) ,
                                    new Bot(2) };
                        ResetParticles();
                    }
                }
            }
            else{
                playersDetected = DateTime.MinValue;
            }
           }//if playerNum == gameOver
          }//foreach
        }
        
        /// <summary>
        /// Runs only the first unfinished tutorial stage each frame, in a fixed order. On every
        /// frame, each stage pauses the sound of the stage before it (the menu music for the first)
        /// and resumes its own, so one clip keeps playing while the stage repeats.
        /// </summary>
        private void Tutorial()
        {
            // acceptIntro, movementIntro and collectIntro hold the number of the player whose turn
            // it is. After player 2 finishes they reach 3, and the next stage begins. protonIntro,
            // uiIntro and pauseIntro are plain done flags.
            if ( acceptIntro <= 2 ){
                if( menu.IsPlaying == true )
				  menu.Pause();
                acceptIntroSound.Resume();
                AcceptIntro();
            }
            else if ( movementIntro <= 2 ){
                if( acceptIntroSound.IsPlaying == true )
				  acceptIntroSound.Pause();
                movementIntroSound.Resume();
                MovementIntro();
            }
            else if ( protonIntro == false ){
                if( movementIntroSound.IsPlaying == true )
				  movementIntroSound.Pause();
                protonIntroSound.Resume();
                ProtonIntro();
            }
            else if ( collectIntro <= 2 ){
                if( protonIntroSound.IsPlaying == true )
				  protonIntroSound.Pause();
                collectionIntroSound.Resume();
                CollectIntro();
            }
            else if ( uiIntro == false ){
                if( collectionIntroSound.IsPlaying == true )
				  collectionIntroSound.Pause();
                uiIntroSound.Resume();
                UIIntro();
            }
            else {
                if( uiIntroSound.IsPlaying == true )
				  uiIntroSound.Pause();
                pauseIntroSound.Resume();
                pauseIntro = true;
            }
            // pauseIntroSound is paused in every stage but the last, whose voice-over it is.
            if ( !pauseIntro )
                pauseIntroSound.Pause();
        }
        
        /// <summary>
        /// Lets the player numbered acceptIntro practise the main menu: the right forearm
        /// highlights exit, quick, tutorial or challenge, and a held left hand ends that player's
        /// turn. The highlight is only shown and sounded; the option is never carried out.
        /// </summary>
        private void AcceptIntro()
        {
            foreach ( Player p in players.Values ){
            if ( acceptIntro == p.PlayerNumber ){
                JointsCollection pjoints = p.Skeleton.Joints;
                
                if ( resetGesture ) {
                    if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) )
                        return;
                    else resetGesture = false;
                }
                
                string pre = "";
                
                if ( menuExit == true )
                    pre = "exit";
                else if ( menuQuick == true )
                    pre = "quick";
                else if ( menuTutorial == true )
                    pre = "tutorial";
                else if ( menuChallenge == true )
                    pre = "challenge";
                
                if ( pre != "" ){
                    if ( pre != menuCurrent ){
                        menuCurrent = pre;
                        menuSound.Play();
                    }
                }

                // Same sectors, widening and overlap rule as CharacterSelection: quick up (split
                // around 0°), challenge 45° to 135°, exit down at 135° to 225°, and tutorial 225°
                // to 315°.
                float rightAngle = RightForearmAngle( pjoints );
                
                float minExit = MathHelper.ToRadians( 135 );
                float maxExit = MathHelper.ToRadians( 225 );
                float maxQuick = MathHelper.ToRadians( 45 );
                float maxQuickTwo = MathHelper.ToRadians( 360 );
                float minQuickTwo = MathHelper.ToRadians( 315 );
                float maxTutorial = MathHelper.ToRadians( 315 );
                float minTutorial = MathHelper.ToRadians( 225 );
                float minChallenge = MathHelper.ToRadians( 45 );
                float maxChallenge = MathHelper.ToRadians( 135 );
                
                if ( menuExit == true ){
                    minExit -= TARGETING_THRESHOLD;
                    maxExit += TARGETING_THRESHOLD;
                    menuExit = false;
                }
                else if ( menuQuick == true ){
                    maxQuick += TARGETING_THRESHOLD;
                    minQuickTwo -= TARGETING_THRESHOLD;
                    menuQuick = false;
                }
                else if ( menuTutorial == true ){
                    maxTutorial += TARGETING_THRESHOLD;
                    minTutorial -= TARGETING_THRESHOLD;
                    menuTutorial = false;
                }
                else if ( menuChallenge == true ){
                    minChallenge -= TARGETING_THRESHOLD;
                    maxChallenge += TARGETING_THRESHOLD;
                    menuChallenge = false;
                }
                
                if ( rightAngle > minExit && rightAngle < maxExit ) 
                    menuExit = true;
                if ( ( rightAngle < maxQuickTwo && rightAngle > minQuickTwo ) || rightAngle < maxQuick )
                    menuQuick = true;
                if ( rightAngle > minTutorial && rightAngle < maxTutorial )
                    menuTutorial = true;
                if ( rightAngle > minChallenge && rightAngle < maxChallenge )
                    menuChallenge = true;
                
                if ( menuCurrent == "exit" && menuExit == true ){
                    menuTutorial = false;
                    menuChallenge = false;
                }
                else if ( menuCurrent == "quick" && menuQuick == true ){
                    menuTutorial = false;
                    menuChallenge = false;
                }
                else if ( menuCurrent == "tutorial" && menuTutorial == true ){
                    menuQuick = false;
                    menuExit = false;
                }
                else if ( menuCurrent == "challenge" && menuChallenge == true ){
                    menuQuick = false;
                    menuExit = false;
                }
                    
                if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) ){
                    if ( playersDetected == DateTime.MinValue ) {
                        playersDetected = DateTime.Now;
                    }
                
                    // Confirming only hands the turn to the next player, whatever is highlighted.
                    // The highlight flags are left as they are.
                    if ( ( playersDetected != DateTime.MinValue ) && 
                        DateTime.Now.Subtract( playersDetected ).TotalSeconds > 1 ) {
                        acceptIntro++;
                        playersDetected = DateTime.MinValue;
                    }
                }
                else
                    playersDetected = DateTime.MinValue;
            }//if playerNum == acceptIntro
            }//foreach
        }
        
        /// <summary>
        /// Lets each player in turn steer the tutorial bot. proceedIntro marks that the bot has not
        /// yet been restyled for the current turn. Player 1 gets the tail sprite, and player 2 the
        /// ham sprite in orange-red. The bot's PlayerNumber is switched so UpdateBots steers it by
        /// that player's arm.
        /// </summary>
        private void MovementIntro()
        {
            foreach ( Player p in players.Values ){
                // This restyle sits inside the player loop, so it waits until at least one player
                // is tracked. It then runs once, as proceedIntro is cleared straight away. It
                // needs bots to hold at least one bot.
                if ( movementIntro == 1 && proceedIntro == true ){
                        bots[0].SpriteSheet = botTailSheet;
                        bots[0].SSIndex = botTailIndex;
                        bots[0].SSTimer = botTailTimer;
                        bots[0].textureCenter = BOT_TAIL_CENTER;
                        bots[0].BoundSize = BOT_TAIL_BOUNDS;
                        bots[0].Offset = BOT_TAIL_OFFSET;
                        bots[0].FirstIndex = botTailFirstIndex;
                        bots[0].PlayerNumber = 1;
                        proceedIntro = false;
                }
                else if ( movementIntro == 2 && proceedIntro == true ){
                        bots[0].SpriteSheet = botHamSheet;
                        bots[0].SSIndex = botHamIndex;
                        bots[0].SSTimer = botHamTimer;
                        bots[0].textureCenter = BOT_HAM_CENTER;
                        bots[0].BoundSize = BOT_HAM_BOUNDS;
                        bots[0].Offset = BOT_HAM_OFFSET;
                        bots[0].FirstIndex = botHamFirstIndex;
                        bots[0].Color = Color.OrangeRed;
                        bots[0].PlayerNumber = 2;
                        proceedIntro = false;
                }
                
                // Ending a turn takes a hold of more than 3 seconds, not 1, and there is no
                // resetGesture wait. On success proceedIntro is set so the next frame restyles the
                // bot for the next player.
                if ( movementIntro == p.PlayerNumber ){
                JointsCollection pjoints = p.Skeleton.Joints;
                
                if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) ){
                    if ( playersDetected == DateTime.MinValue ) {
                        playersDetected = DateTime.Now;
                    }
                
                    if ( ( playersDetected != DateTime.MinValue ) && 
                        DateTime.Now.Subtract( playersDetected ).TotalSeconds > 3 ) {
                        movementIntro++;
                        proceedIntro = true;
                        playersDetected = DateTime.MinValue;
                    }
                }
                else
                    playersDetected = DateTime.MinValue;
                }//if playerNum == movementIntro
            }//foreach
        }
        
        /// <summary>
        /// Waits for both players to hold their left hands up together for more than 1 second, then
        /// sets up the first collection exercise and marks this stage done. The background music is
        /// paused on every call.
        /// </summary>
        private void ProtonIntro()
        {
            background.Pause();
            protonIntroSound.Resume();
            
            foreach ( Player p in players.Values ){
                    JointsCollection pjoints = p.Skeleton.Joints;
                    
                    if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) ){
                        if ( p.PlayerNumber == 1 ){
                            player1Ready = true;
                        }
                        else{
                            player2Ready = true;
                        }
                    }
                    else{
                        if ( p.PlayerNumber == 1 ){
                            player1Ready = false;
                        }
                        else{
                            player2Ready = false;
                        }
                    }
            }
              
            if ( player1Ready == true && player2Ready == true ){
                if ( playersDetected == DateTime.MinValue ) {
                    playersDetected = DateTime.Now;
                }
              
                if ( ( playersDetected != DateTime.MinValue ) && 
                    DateTime.Now.Subtract( playersDetected ).TotalSeconds > 1 ) {
                    // CollectSetup places the first tutorial bot and its three particles as the
                    // collect stage begins.
                    CollectSetup();
                    protonIntro = true;
                    playersDetected = DateTime.MinValue;
                    }
            }
            else{
                playersDetected = DateTime.MinValue;
            }
        }
        
        /// <summary>
        /// Checks the tutorial bot of the player numbered collectIntro. Collecting a proton passes
        /// the turn on. Collecting a neutron or electron, or letting a particle leave the screen,
        /// sets the same player's exercise up again.
        /// </summary>
        private void CollectIntro()
        {
            foreach ( Bot b in bots ){
                if ( collectIntro == b.PlayerNumber ){
                    // collectIntro is raised before CollectSetup so the new bot is built for the
                    // next player. CollectSetup replaces bots with a new array, and the foreach
                    // keeps walking the array it started with.
                    if ( b.Protons > 0 ){
                        collectIntro++;
                        CollectSetup();
                    }
                    else if ( b.Neutrons > 0 ){
                        CollectSetup();
                    }
                    else if ( b.Electrons > 0 ){
                        CollectSetup();
                    }
                    else if ( particles.Count < PARTICLE_LIMIT ){
                        CollectSetup();
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds a collect exercise: one tutorial bot for the player numbered collectIntro, plus
        /// exactly one proton, one neutron and one electron at fixed places, each moving in a
        /// random direction.
        /// </summary>
        private void CollectSetup()
        {
            TutorialBots();
           
        
            // ResetParticles sets PARTICLE_LIMIT to 10, so the limit of 3 has to be set after it.
            // With three particles added, CollectIntro sees a full set until one is lost.
            ResetParticles();
            PARTICLE_LIMIT = 3;
           
            Particle proton = new Particle(ParticleID.Proton);
            Particle neutron = new Particle(ParticleID.Neutron);
            Particle electron = new Particle(ParticleID.Electron);
            
            // Example for a 1280 by 720 screen: proton at (768, 360), neutron at (640, 360),
            // electron at (640, 540).
            proton.position = new Vector2( screenWidth * 3/5, screenHeight/2 );
            neutron.position = new Vector2( screenWidth/2, screenHeight/2 );
            electron.position = new Vector2( screenWidth/2, screenHeight*3/4 );
            // Each box is a square, twice the bounds value on a side and centred on the particle.
            // The electron uses ELECTRON_BOUNDS in place of PARTICLE_BOUNDS.
            proton.Bounds = new Rectangle((int)(proton.position.X - PARTICLE_BOUNDS),
                                    (int)(proton.position.Y - PARTICLE_BOUNDS), 
                                    (int)(PARTICLE_BOUNDS * 2), (int)(PARTICLE_BOUNDS * 2));
            neutron.Bounds = new Rectangle((int)(neutron.position.X - PARTICLE_BOUNDS),
                                    (int)(neutron.position.Y - PARTICLE_BOUNDS), 
                                    (int)(PARTICLE_BOUNDS * 2), (int)(PARTICLE_BOUNDS * 2));
            electron.Bounds = new Rectangle((int)(electron.position.X - ELECTRON_BOUNDS),
                                    (int)(electron.position.Y - ELECTRON_BOUNDS), 
                                    (int)(ELECTRON_BOUNDS * 2), (int)(ELECTRON_BOUNDS * 2));
            
            // Each particle gets its own random heading, made by rotating UP about Z, plus a small
            // random increase to its speed.
            proton.Angle = MathHelper.ToRadians( generator.Next( 361 ) );
            neutron.Angle = MathHelper.ToRadians( generator.Next( 361 ) );
            electron.Angle = MathHelper.ToRadians( generator.Next( 361 ) );
            proton.Speed += (float)generator.NextDouble()/10;
            neutron.Speed += (float)generator.NextDouble()/10;
            electron.Speed += (float)generator.NextDouble()/10;
            
            Matrix pmat = Matrix.CreateRotationZ( proton.Angle );
            Matrix nmat = Matrix.CreateRotationZ( neutron.Angle );
            Matrix emat = Matrix.CreateRotationZ( electron.Angle );
            proton.direction = Vector2.Transform( UP, pmat );
            neutron.direction = Vector2.Transform( UP, nmat );
            electron.direction = Vector2.Transform( UP, emat );
            
            particles.Add( proton );
            particles.Add( neutron );
            particles.Add( electron );
        }
        
        private void UIIntro()
        {
            foreach ( Player p in players.Values ){
                    JointsCollection pjoints = p.Skeleton.Joints;
                    
                    if ( (pjoints[ JointID.HandLeft ].Position.Y) > ( pjoints[ JointID.ShoulderLeft ].Position.Y ) ){
                        if ( p.PlayerNumber == 1 ){
                            player1Ready = true;
                        }
                        else{
                            player2Ready = true;
                        }
                    }
                    else{
                        if ( p.PlayerNumber == 1 ){
                            player1Ready = false;
                        }
                        else{
                            player2Ready = false;
                        }
                    }
            }
              
            if ( player1Ready == true && player2Ready == true ){
                if ( playersDetected == DateTime.MinValue ) {
                    playersDetected = DateTime.Now;
                }
              
                if ( ( playersDetected != DateTime.MinValue ) && 
                    DateTime.Now.Subtract( playersDetected ).TotalSeconds > 1 ) {
                    uiIntro = true;
                    playersDetected = DateTime.MinValue;
                    }
            }
            else{
                playersDetected = DateTime.MinValue;
            }
        }
        
        /// <summary>
        /// Returns the angle of the right forearm, from elbow to hand, in radians from 0 up to 2π.
        /// It is 0 with the hand straight above the elbow and 180° straight below. A hand at
        /// greater X than the elbow gives 90°, and at smaller X 270°. Menus and bot steering both
        /// use it.
        /// </summary>
        private float RightForearmAngle( JointsCollection joints )
        {
            // Example: a hand straight above the elbow gives Atan2(positive, 0) = 90°, and 270° +
            // 90° = 360°. A hand straight below gives −90°, so 180°.
            float rightForearmAngle = MathHelper.ToRadians(270)  
                + (float)Math.Atan2(joints[JointID.HandRight].Position.Y 
                - joints[JointID.ElbowRight].Position.Y, 
                joints[JointID.ElbowRight].Position.X 
                - joints[JointID.HandRight].Position.X);
            // Atan2 lies within −180° to 180°, so the sum lies within 90° to 450° and is never
            // negative. The remainder folds it into [0°, 360°). Rounding can leave straight up
            // just under 360° in place of 0; the up sectors cover both ends and take either.
            rightForearmAngle %= MathHelper.TwoPi;
            
            return rightForearmAngle;
        }
        
        /// <summary>
        /// Needs two bots. Puts bot 1 a quarter and bot 2 three quarters across at mid-height. It
        /// clears any speed penalty by setting ReduceSpeedTimer back to the gameStart marker.
        /// </summary>
        private void ResetBotsPosition()
        {
            bots[0].position = new Vector2( screenWidth/4, screenHeight/2 );
            bots[0].ReduceSpeedTimer = gameStart;
            bots[1].position = new Vector2( screenWidth*3/4, screenHeight/2 );
            bots[1].ReduceSpeedTimer = gameStart;
        }
        
        /// <summary>
        /// Empties the play list and both background particle lists and restores the limit of 10.
        /// UpdateParticleList and UpdateBackgroundLayer refill them later.
        /// </summary>
        private void ResetParticles()
        {
            PARTICLE_LIMIT = 10;
            particles = new List<Particle>();
            bParticles1 = new List<BackgroundParticle>();
            bParticles2 = new List<BackgroundParticle>();
        }
        
        /// <summary>
        /// Sets up a quick round. Both bots start at 1 proton and nothing else. The target is a
        /// random proton count from 1 to 10, with a neutron count and an electron count picked from
        /// the lists kept for that proton count.
        /// </summary>
        private void ResetQuick( Random rand )
        {
            bots[0].Protons = 1;
            bots[0].Electrons = 0;
            bots[0].Neutrons = 0;
            bots[1].Protons = 1;
            bots[1].Electrons = 0;
            bots[1].Neutrons = 0;
            protons = rand.Next( 1, 11 );
            // The neutron and electron lists for the chosen proton count must not be empty. A
            // random index picks one entry of each.
            neutrons = existingNeutrons[protons][ rand.Next( existingNeutrons[protons].Count ) ];
            electrons = existingElectrons[protons][ rand.Next( existingElectrons[protons].Count ) ];
            // A target equal to the bots' starting state would be won at once, so one electron is
            // added. Example: protons 1, neutrons 0, electrons 0 becomes electrons 1.
            if ( bots[0].Protons == protons && bots[0].Neutrons == neutrons && bots[0].Electrons == electrons )
                electrons++;
        }
        
        /// <summary>
        /// Sets up a challenge round from LEVEL[challengeLevel]. Each bot starts one proton below
        /// the level's lowest target, with the fewest neutrons listed for that count and as many
        /// electrons as protons.
        /// </summary>
        private void ResetChallenge( Random rand )
        {
            int minNeutron;
            foreach ( Bot b in bots ){
                    b.Protons = LEVEL[challengeLevel] - 1;
                    // The neutron list for the start count must not be empty, as its first entry
                    // seeds the minimum search.
                    minNeutron = existingNeutrons[b.Protons][0]; 
                    foreach ( int neutron in existingNeutrons[b.Protons] ){
                        if ( neutron < minNeutron )
                            minNeutron = neutron;
                    }
                    b.Neutrons = minNeutron;
                    b.Electrons = b.Protons;
            }
              // The upper bound is exclusive. Example: LEVEL[l] = 3 and LEVEL[l + 1] = 6 give a
              // target of 3, 4 or 5 protons. The bots start with 2, so every challenge round needs
              // at least one proton collected.
              protons = rand.Next( LEVEL[challengeLevel], LEVEL[challengeLevel + 1] );
              neutrons = existingNeutrons[protons][ rand.Next( existingNeutrons[protons].Count ) ];
              electrons = existingElectrons[protons][ rand.Next( existingElectrons[protons].Count ) ];
        }
        
        /// <summary>
        /// Replaces bots with one tutorial bot built from collectIntro. It sits a fifth of the way
        /// across at mid-height, with no protons and no speed penalty. Player 1 gets the tail
        /// sprite in cyan, and any other number the ham sprite in orange-red. Its collision box is
        /// a square twice the sprite's bounds value on a side.
        /// </summary>
        private void TutorialBots()
        {
          bots = new Bot[]{ new Bot( collectIntro ) };
          bots[0].position = new Vector2( screenWidth/5, screenHeight/2 );
          bots[0].Angle = MathHelper.ToRadians(NINTY_DEGREES);
          bots[0].Protons = 0;
          bots[0].ReduceSpeedTimer = gameStart;
          if ( collectIntro == 1 ){
                bots[0].Bounds = new Rectangle((int)(bots[0].position.X - BOT_TAIL_BOUNDS),
                                        (int)(bots[0].position.Y - BOT_TAIL_BOUNDS), 
                                        (int)(BOT_TAIL_BOUNDS * 2), (int)(BOT_TAIL_BOUNDS * 2));       
                bots[0].SpriteSheet = botTailSheet;
                bots[0].SSIndex = botTailIndex;
                bots[0].SSTimer = botTailTimer;
                bots[0].textureCenter = BOT_TAIL_CENTER;
                bots[0].BoundSize = BOT_TAIL_BOUNDS;
                bots[0].Offset = BOT_TAIL_OFFSET;
                bots[0].FirstIndex = botTailFirstIndex;
                bots[0].Color = Color.Cyan;
          }
          else{
                bots[0].Bounds = new Rectangle((int)(bots[0].position.X - BOT_HAM_BOUNDS),
                                        (int)(bots[0].position.Y - BOT_HAM_BOUNDS), 
                                        (int)(BOT_HAM_BOUNDS * 2), (int)(BOT_HAM_BOUNDS * 2));
                bots[0].SpriteSheet = botHamSheet;
                bots[0].SSIndex = botHamIndex;
                bots[0].SSTimer = botHamTimer;
                bots[0].textureCenter = BOT_HAM_CENTER;
                bots[0].BoundSize = BOT_HAM_BOUNDS;
                bots[0].Offset = BOT_HAM_OFFSET;
                bots[0].FirstIndex = botHamFirstIndex;
                bots[0].Color = Color.OrangeRed;
          }
        }

        /// <summary>
        /// Each player's skeleton becomes the newest data the sensor has for that tracking ID.
        /// </summary>
        private void UpdatePlayers()
        {
            // The skeletons field is read once, so every lookup in the loop uses the same
            // dictionary even if the field is given a new one meanwhile. A player whose ID is
            // missing keeps the last skeleton until UpdatePlayerList removes it.
            Dictionary<int, SkeletonData> current = skeletons;
            foreach ( Player p in players.Values ){
                if ( current.ContainsKey( p.TrackingID ) )
                    p.Skeleton = current[ p.TrackingID ];
            }
        }

        /// <summary>
        /// Players follow the tracked skeletons: a player whose skeleton is gone is removed, and a new
        /// skeleton takes the lowest free player number while fewer than two players exist.
        /// </summary>
        private void UpdatePlayerList()
        {
            if ( !initialized )
                return;

            Dictionary<int, SkeletonData> current = skeletons;
            // Keys are copied with ToList because removing from a dictionary while enumerating its
            // keys throws.
            foreach ( int id in players.Keys.ToList() ){
                if ( !current.ContainsKey( id ) )
                    players.Remove( id );
            }

            foreach ( SkeletonData data in current.Values ){
                // Skeletons already bound to a player are skipped, and none are added once two
                // players exist.
                if ( players.ContainsKey( data.TrackingID ) || players.Count >= 2 )
                    continue;

                // Example: if player 1 left and player 2 stayed, the new skeleton becomes player
                // 1. With no players it also becomes 1, and with only player 1 it becomes 2.
                int number = 1;
                foreach ( Player p in players.Values ){
                    if ( p.PlayerNumber == 1 )
                        number = 2;
                }

                Player player = new Player( data.TrackingID, true );
                player.PlayerNumber = number;
                player.Skeleton = data;
                player.Specifics = new PlayerSpecifics( number );
                // gameStart marks the pause timer as not running, which is the value
                // UpdatePlayerStatus compares against.
                player.Specifics.PauseTimer = gameStart;
                players.Add( data.TrackingID, player );
            }
        }

        /// <summary>
        /// The pause gesture: the left arm held out sideways, the hand below the shoulder and more than
        /// 0.3 m beside it. PauseTimer holds when the gesture began, or gameStart while it is not held.
        /// Held for more than 2 seconds, it pauses the game for that player.
        /// </summary>
        private void UpdatePlayerStatus()
        {
            // The pause gesture is watched only during live play or during an unpaused tutorial.
            // Live play means started, not quitting, not paused, no round or game over, and not on
            // the mission screen.
            bool playing = started && !quit && paused == 0 && roundOver == 0 && gameOver == 0 && !mission;
            if ( !playing && !( tutorial && paused == 0 ) )
                return;

            foreach ( Player p in players.Values ){
                if ( p.Skeleton == null )
                    continue;
                JointsCollection pjoints = p.Skeleton.Joints;

                // A hand below the shoulder yet far to the side keeps this gesture apart from the
                // left-hand-up confirm gesture.
                if ( pjoints[ JointID.HandLeft ].Position.Y < pjoints[ JointID.ShoulderLeft ].Position.Y &&
                     Math.Abs( pjoints[ JointID.HandLeft ].Position.X - pjoints[ JointID.ShoulderLeft ].Position.X ) > 0.3f ){
                    // The first frame of the gesture starts the timer. The game pauses only when a
                    // later frame sees more than 2 seconds.
                    if ( p.Specifics.PauseTimer == gameStart )
                        p.Specifics.PauseTimer = DateTime.Now;
                    else if ( DateTime.Now.Subtract( p.Specifics.PauseTimer ).TotalSeconds > 2 ){
                        // gamePause records when the gesture began, not when the pause took
                        // effect. resetGesture makes Pause ignore a raised left hand until it has
                        // been lowered once.
                        paused = p.PlayerNumber;
                        gamePause = p.Specifics.PauseTimer;
                        loadToPause = true;
                        loadToPauseIndex = 25;
                        resetGesture = true;
                        // Every player's timer is cleared and the method returns, so only one
                        // player can pause per frame and no half-made gesture carries over into
                        // the pause menu.
                        foreach ( Player other in players.Values )
                            other.Specifics.PauseTimer = gameStart;
                        return;
                    }
                }
                else
                    p.Specifics.PauseTimer = gameStart;
            }
        }

        /// <summary>
        /// A bot whose player is tracked turns to that player's right forearm and moves forward, slowed
        /// for 3 seconds after a penalty, and stays inside the screen.
        /// </summary>
        private void UpdateBots()
        {
            // Each bot is steered by the tracked player with the same number. A bot without such a
            // player stays where it is, but its box is still rebuilt.
            foreach ( Bot b in bots ){
                foreach ( Player p in players.Values ){
                    if ( p.PlayerNumber != b.PlayerNumber || p.Skeleton == null )
                        continue;

                    b.Angle = RightForearmAngle( p.Skeleton.Joints );
                    Vector2 direction = Vector2.Transform( UP, Matrix.CreateRotationZ( b.Angle ) );

                    // ReduceSpeedTimer holds when a penalty began, or gameStart when there is
                    // none. Under 3 seconds the bot uses PENALTY_BOT_SPEED; after that normal
                    // speed returns and the timer goes back to gameStart.
                    if ( b.ReduceSpeedTimer != gameStart && DateTime.Now.Subtract( b.ReduceSpeedTimer ).TotalSeconds < 3 )
                        b.Speed = PENALTY_BOT_SPEED;
                    else{
                        b.Speed = BOT_SPEED;
                        b.ReduceSpeedTimer = gameStart;
                    }

                    b.position += direction * b.Speed;
                    // Clamping keeps the bot's centre at least Offset from every edge. Example: a
                    // width of 1280 and an Offset of 40 keep X within 40 to 1240.
                    b.position.X = MathHelper.Clamp( b.position.X, b.Offset, screenWidth - b.Offset );
                    b.position.Y = MathHelper.Clamp( b.position.Y, b.Offset, screenHeight - b.Offset );
                }
                // Rebuilt from the final position on every call, so positions set elsewhere, such
                // as by ResetBotsPosition, get a matching collision box.
                b.Bounds = new Rectangle((int)(b.position.X - b.BoundSize),
                                        (int)(b.position.Y - b.BoundSize),
                                        (int)(b.BoundSize * 2), (int)(b.BoundSize * 2));
            }
        }

        /// <summary>
        /// Moves every particle one step and rebuilds its square collision box, using the
        /// electron's own half-size for electrons.
        /// </summary>
        private void UpdateParticles()
        {
            foreach ( Particle p in particles ){
                p.position += p.direction * p.Speed;
                float bounds = p.Type == ParticleID.Electron ? ELECTRON_BOUNDS : PARTICLE_BOUNDS;
                p.Bounds = new Rectangle((int)(p.position.X - bounds), (int)(p.position.Y - bounds),
                                        (int)(bounds * 2), (int)(bounds * 2));
            }
        }

        /// <summary>
        /// Removes the particles that have left the screen. In a game, new particles of a random kind
        /// enter from a random edge, heading into the screen, until there are PARTICLE_LIMIT of them.
        /// </summary>
        private void UpdateParticleList()
        {
            // A particle goes once its centre is more than PARTICLE_BOUNDS past an edge, and this
            // margin applies to electrons too. New particles start exactly on an edge, inside this
            // margin, so they are not removed on the frame they appear.
            particles.RemoveAll( p => p.position.X < -PARTICLE_BOUNDS || p.position.X > screenWidth + PARTICLE_BOUNDS ||
                                      p.position.Y < -PARTICLE_BOUNDS || p.position.Y > screenHeight + PARTICLE_BOUNDS );
            // In the tutorial the list is not refilled. CollectIntro counts a shortfall as a lost
            // particle.
            if ( tutorial )
                return;

            while ( particles.Count < PARTICLE_LIMIT ){
                Particle p = new Particle( (ParticleID)generator.Next( 3 ) );
                // Edges in the order top, right, bottom, left; each heads within 45° of straight in.
                int edge = generator.Next( 4 );
                if ( edge == 0 )
                    p.position = new Vector2( generator.Next( screenWidth ), 0 );
                else if ( edge == 1 )
                    p.position = new Vector2( screenWidth, generator.Next( screenHeight ) );
                else if ( edge == 2 )
                    p.position = new Vector2( generator.Next( screenWidth ), screenHeight );
                else
                    p.position = new Vector2( 0, generator.Next( screenHeight ) );
                // The heading is (180 + edge × 90) mod 360 degrees plus a random offset. Example:
                // edge 1 gives 270°. Edge 2 gives 360 mod 360 = 0°, and an offset of −20 makes
                // −20°, which is still a valid rotation.
                p.Angle = MathHelper.ToRadians( ( 180 + edge * 90 ) % 360 + generator.Next( -45, 46 ) );
                p.direction = Vector2.Transform( UP, Matrix.CreateRotationZ( p.Angle ) );
                particles.Add( p );
            }
        }

        /// <summary>
        /// A particle that touches a bot is collected. In a game, one more of a kind than the target
        /// holds is a penalty that slows the bot, and the first bot to match the target wins the round.
        /// </summary>
        private void CheckCollisions()
        {
            // The loop runs from the end so RemoveAt(i) shifts only particles already checked.
            for ( int i = particles.Count - 1; i >= 0; i-- ){
                Particle p = particles[i];
                foreach ( Bot b in bots ){
                    if ( !p.Bounds.Intersects( b.Bounds ) )
                        continue;
                    // A touched particle is always removed, even when it only brings a penalty.
                    particles.RemoveAt( i );

                    int held = p.Type == ParticleID.Proton ? b.Protons : p.Type == ParticleID.Neutron ? b.Neutrons : b.Electrons;
                    int target = p.Type == ParticleID.Proton ? protons : p.Type == ParticleID.Neutron ? neutrons : electrons;
                    // In a game, collecting a kind whose count already meets its target slows the
                    // bot for 3 seconds and does not raise the count. Example: the target is 2
                    // neutrons and the bot holds 2, so a third neutron gives a penalty. In the
                    // tutorial every particle is counted.
                    if ( !tutorial && held >= target ){
                        penaltySound.Play();
                        b.ReduceSpeedTimer = DateTime.Now;
                    }
                    else if ( p.Type == ParticleID.Proton ){
                        b.Protons++;
                        protonSound.Play();
                    }
                    else if ( p.Type == ParticleID.Neutron ){
                        b.Neutrons++;
                        neutronSound.Play();
                    }
                    else{
                        b.Electrons++;
                        electronSound.Play();
                    }

                    // The round goes to the first bot whose three counts all equal the targets.
                    // The roundOver == 0 test stops a later match from scoring a second win.
                    if ( !tutorial && roundOver == 0 && b.Protons == protons && b.Neutrons == neutrons && b.Electrons == electrons ){
                        roundOver = b.PlayerNumber;
                        if ( b.PlayerNumber == 1 )
                            player1Wins++;
                        else
                            player2Wins++;
                    }
                    // break leaves the bot loop, so a particle overlapping two bots goes to the
                    // one earlier in bots.
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps both background layers full of slowly drifting particles that wrap around the screen.
        /// </summary>
        private void UpdateBackground()
        {
            // The first layer drifts at 0.5 and the second at 0.3 per call.
            UpdateBackgroundLayer( bParticles1, 0.5f );
            UpdateBackgroundLayer( bParticles2, 0.3f );
        }

        /// <summary>
        /// Tops the layer up to BACKGROUND_PARTICLES with randomly placed particles of the given
        /// speed, then moves each one and wraps it to the opposite side.
        /// </summary>
        private void UpdateBackgroundLayer( List<BackgroundParticle> bParticles, float speed )
        {
            // Only missing particles are added, so after ResetParticles empties the lists they are
            // fully refilled on the next call.
            while ( bParticles.Count < BACKGROUND_PARTICLES ){
                BackgroundParticle bgP = new BackgroundParticle();
                bgP.position = new Vector2( generator.Next( screenWidth ), generator.Next( screenHeight ) );
                bgP.Angle = MathHelper.ToRadians( generator.Next( 360 ) );
                bgP.direction = Vector2.Transform( UP, Matrix.CreateRotationZ( bgP.Angle ) );
                bgP.Speed = speed;
                bParticles.Add( bgP );
            }
            foreach ( BackgroundParticle bgP in bParticles ){
                bgP.position += bgP.direction * bgP.Speed;
                // Adding the size before the remainder keeps a small negative coordinate positive,
                // since C# % keeps the sign of the left operand. Example: with a width of 1280, X
                // = −0.4 becomes 1279.6 and X = 1280.3 becomes 0.3.
                bgP.position.X = ( bgP.position.X + screenWidth ) % screenWidth;
                bgP.position.Y = ( bgP.position.Y + screenHeight ) % screenHeight;
            }
        }
    }
}
