/*
 * Draws one gauge: a coloured bar with an icon and a number. The gauge shows a player's energy, a
 * 0–99% multiplier or a music/SFX option level, and eases the shown value toward the real one. The
 * textures are static, so loadContent must run once before any gauge is drawn. setGaugeEnergyLevel
 * sets the target value and may queue a sparkle that crosses the bar. updateEnergyGauge steps the
 * shown value and the sparkles forward, and draw renders everything, then drops any sparkle that
 * has finished. In Wandering state, update keeps choosing random targets, so the bar drifts by
 * itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace LaserLogic
{
  public class EnergyGauge
  {
    public static int PLAYER_TO_ENERGY_GAUGE_X = -50;
    public static int PLAYER_TO_ENERGY_GAUGE_Y = 93;

    private static Color COLOUR_PLAYER1   = new Color(246,145, 50);
    private static Color COLOUR_PLAYER2   = new Color( 90,242, 42);
    private static Color COLOUR_PLAYER3   = new Color( 64,218,221);
    private static Color COLOUR_PLAYER4   = new Color(211, 64, 63);
    private static Color COLOUR_WINDOWS   = new Color(123,145, 90);
		
    /// <summary>
    /// BAR_WIDTH is the fill width at 100%, and also the distance a sparkle travels from one end of
    /// the bar to the other.
    /// </summary>
    public static int BAR_WIDTH = 177;
    public static int BAR_HEIGHT = 29;

    private StateEnergyGauge  energyGaugeState;
    private EnergyGaugeType energyGaugeType;
 
    //-----
    private int energyLevelReal;
    /// <summary>
    /// Float so update can step it by 0.1 per call; draw truncates it with an int cast, so 49.9
    /// shows as 49.
    /// </summary>
    private float energyLevelShow;

    /// <summary>
    /// Number of update calls to hold still before the shown value starts moving again; only
    /// Wandering sets it.
    /// </summary>
    private int waitCycles;
    private static Texture2D t2dWhite;
    private static Texture2D t2dEnergyGauge, t2dEnergyGaugeShine, t2dEnergyGaugeSelected, 
      t2dEnergy, t2dEnergyInfinity, t2dOptionsMusic, t2dOptionsSFX;      
    private static Texture2D[] t2dEnergyGaugeDigits;

    /// <summary>
    /// At most two sparkles are in flight; when both exist, sparkleMove2 is the newer one.
    /// </summary>
    private MoveFromA2B_WithAlpha sparkleMove1,sparkleMove2;

    private Color ourColour;
    
    public EnergyGauge(int colourIndex, EnergyGaugeType t)
      {
      setColour(colourIndex);
      
      energyGaugeType = t;
      }


    /// <summary>
    /// w is tinted by drawColourBar to paint solid rectangles, so it should be a plain white
    /// texture.
    /// </summary>
    public static void loadContent(ContentManager Content, Texture2D w)
      {
      t2dWhite = w;
      
      t2dEnergyGauge = Content.Load<Texture2D>("energygauge\\energygauge");
      t2dEnergyGaugeShine = Content.Load<Texture2D>("energygauge\\energygauge-shine");
      t2dEnergyGaugeSelected = Content.Load<Texture2D>("energygauge\\energygauge-selected");     
      t2dEnergy = Content.Load<Texture2D>("energygauge\\energy");     
      t2dEnergyInfinity = Content.Load<Texture2D>("energygauge\\infinity");     
      t2dOptionsMusic = Content.Load<Texture2D>("energygauge\\options-music");     
      t2dOptionsSFX = Content.Load<Texture2D>("energygauge\\options-sfx");     

      t2dEnergyGaugeDigits = new Texture2D[10];
      t2dEnergyGaugeDigits[0] = Content.Load<Texture2D>("energygauge\\energy-0");
      t2dEnergyGaugeDigits[1] = Content.Load<Texture2D>("energygauge\\energy-1");
      t2dEnergyGaugeDigits[2] = Content.Load<Texture2D>("energygauge\\energy-2");
      t2dEnergyGaugeDigits[3] = Content.Load<Texture2D>("energygauge\\energy-3");
      t2dEnergyGaugeDigits[4] = Content.Load<Texture2D>("energygauge\\energy-4");
      t2dEnergyGaugeDigits[5] = Content.Load<Texture2D>("energygauge\\energy-5");
      t2dEnergyGaugeDigits[6] = Content.Load<Texture2D>("energygauge\\energy-6");
      t2dEnergyGaugeDigits[7] = Content.Load<Texture2D>("energygauge\\energy-7");
      t2dEnergyGaugeDigits[8] = Content.Load<Texture2D>("energygauge\\energy-8");
      t2dEnergyGaugeDigits[9] = Content.Load<Texture2D>("energygauge\\energy-9");
      }

    public int EnergyLevel { get { return energyLevelReal; } }
    public Color EnergyColour { get { return ourColour; } }
    
    /// <summary>
    /// Index 1 selects player 2's colour, 2 selects player 3's and 3 selects player 4's; 0 and any
    /// other value fall back to player 1's colour.
    /// </summary>
    public void setColour(int colourIndex)
      {
      ourColour = COLOUR_PLAYER1;
      if (colourIndex == 1) ourColour = COLOUR_PLAYER2;
      if (colourIndex == 2) ourColour = COLOUR_PLAYER3;
      if (colourIndex == 3) ourColour = COLOUR_PLAYER4;
      }

    public void setGaugeWandering()
      {
      energyGaugeState = StateEnergyGauge.Wandering;
      }

    /// <summary>
    /// With jumpStraightThere false, only the target changes and update eases the shown value
    /// toward it. A rise sends a sparkle left to right, a fall sends one right to left, and an
    /// unchanged level adds no sparkle.
    /// </summary>
    public void setGaugeEnergyLevel(int energyLevel, bool jumpStraightThere)
      {
      energyGaugeState = StateEnergyGauge.ShowEnergyLevel;

      if (!jumpStraightThere) //sparkle movement 
        {
        MoveFromA2B_WithAlpha newSparkleMove = null;
        int sparkleMoveTime = 400;
        // Integer division, so 29/2 gives 14, the bar's vertical middle.
        int midY = BAR_HEIGHT/2;
        
        if (energyLevel > energyLevelReal) 
          { newSparkleMove = new MoveFromA2B_WithAlpha(0,midY,0f, BAR_WIDTH,midY,0f, sparkleMoveTime); }
        else if (energyLevel < energyLevelReal) 
          { newSparkleMove = new MoveFromA2B_WithAlpha(BAR_WIDTH,midY,0f, 0,midY,0f, sparkleMoveTime); }
        if (newSparkleMove != null)
          {
          // If only the second slot is in use, it moves into the first slot so the new sparkle
          // takes the second. When both slots are busy, the oldest sparkle is dropped.
          if (sparkleMove1 == null && sparkleMove2 != null) { sparkleMove1 = sparkleMove2; sparkleMove2 = null; }
          if (sparkleMove1 == null) sparkleMove1 = newSparkleMove;
          else if (sparkleMove2 == null) sparkleMove2 = newSparkleMove;
          else { sparkleMove1 = sparkleMove2; sparkleMove2 = newSparkleMove; }
          }
        }

      energyLevelReal = energyLevel;
      if (jumpStraightThere) energyLevelShow = energyLevelReal;
      }

    /// <summary>
    /// Returns null for any digit outside 0–9 instead of indexing past the array.
    /// </summary>
    public static Texture2D energyGaugeDigit(int digit)
      {
      if (digit < 0 || digit > 9) return null;
      return t2dEnergyGaugeDigits[digit];
      }

    public void updateEnergyGauge(GameTime gameTime)
      {
      // A new random target is chosen only after the shown value has caught up, followed by a
      // 60-call pause, so each wander finishes before the next begins.
      if (energyGaugeState == StateEnergyGauge.Wandering && energyLevelShow == energyLevelReal) 
        {
        energyLevelReal = Puzzle.randomNumber(SavedData.ENERGY_LEVEL_MAX);
        waitCycles = 60;
        }

      if (waitCycles > 0) waitCycles--;
      else
        {      
        // At 0.1 per call, going from 0 to 50 takes 500 updates; the clamps below stop the value
        // from overshooting the target.
        float speed = 0.1f;
        if      (energyLevelShow < energyLevelReal)
          {
          energyLevelShow += speed;
          if (energyLevelShow > energyLevelReal) energyLevelShow = energyLevelReal;
          }
        else if (energyLevelShow > energyLevelReal)
          {
          energyLevelShow -= speed;
          if (energyLevelShow < energyLevelReal) energyLevelShow = energyLevelReal;
          }
        }

      if (sparkleMove1 != null) sparkleMove1.update(gameTime);
      if (sparkleMove2 != null) sparkleMove2.update(gameTime);
      }

    public void draw(SpriteBatch spriteBatch, int x, int y, bool selected, LaserLogicGame game)
      {
      Texture2D t2d;

      //draw THE BAR THAT WE'RE GOING TO FILL UP
      t2d = t2dEnergyGauge;
      if (selected) t2d = t2dEnergyGaugeSelected;
      
      int barX = x + 21, barY = y + 11;
      // A full-width black background is drawn first, the gauge frame over it, and then the
      // coloured fill on top.
      drawColourBar(spriteBatch, barX, barY, 100, Color.Black);
      spriteBatch.Draw(t2d, new Vector2(x,y), Color.White);
      
      int power = (int) energyLevelShow;    
      Color c = ourColour;
      // The infinity value is drawn as a full red bar.
      if (power == SavedData.ENERGY_LEVEL_INFINITY) { power = SavedData.ENERGY_LEVEL_MAX; c = Color.Red; }
      // The multiplier type scales power by ten, so power 7 fills 70%, a width of 177*70/100 = 123
      // pixels.
      if (energyGaugeType == EnergyGaugeType.Energy)
        drawColourBar(spriteBatch, barX, barY, power, c);
      else //multiplier --> 0-99%
        drawColourBar(spriteBatch, barX, barY, power * 10, c);
      
      spriteBatch.Draw(t2dEnergyGaugeShine, new Vector2(barX,barY), Color.White);

      int energyX = barX + 10;
      int energyY = barY + 4;
      if (energyGaugeType != EnergyGaugeType.Energy) 
        {
        energyX -= 68; energyY -= 17;
        }
      if (energyGaugeType == EnergyGaugeType.OptionsSFX) energyX -= 15;

      t2d = t2dEnergy; //lightning bolt.
      if (energyGaugeType == EnergyGaugeType.OptionsMusic) t2d = t2dOptionsMusic;
      if (energyGaugeType == EnergyGaugeType.OptionsSFX) t2d = t2dOptionsSFX;
      
      spriteBatch.Draw(t2d, new Vector2(energyX,energyY), Color.White);

      // The digits or the infinity sign start just right of the icon; the option types shift them
      // back left and down.
      energyX += t2d.Width;
      if (energyGaugeType == EnergyGaugeType.OptionsMusic) { energyX -= 65; energyY += 4; }
      if (energyGaugeType == EnergyGaugeType.OptionsSFX) { energyX -= 80; energyY += 4; }
      if ((int) energyLevelShow == SavedData.ENERGY_LEVEL_INFINITY)
        spriteBatch.Draw(t2dEnergyInfinity, new Vector2(energyX,energyY), Color.White);
      else //power 000-100
        {
        int numY = 11;

        // For power 57 the hundreds digit is 0 and is skipped, then 5 and 7 are drawn. For 100,
        // the tens 0 is still drawn because a hundreds digit precedes it. Digits sit at y+11, not
        // at energyY.
        int digit_100 = power / 100;
        int digit_010 = (power / 10) % 10;
        int digit_001 = power % 10;
      
        if (digit_100 != 0)
          {
          spriteBatch.Draw(t2dEnergyGaugeDigits[digit_100], new Vector2(energyX,y+numY), Color.White);
          energyX += 17;
          }

        if (digit_010 != 0 || digit_100 > 0)
          {
          spriteBatch.Draw(t2dEnergyGaugeDigits[digit_010], new Vector2(energyX,y+numY), Color.White);
          energyX += 17;
          }
        spriteBatch.Draw(t2dEnergyGaugeDigits[digit_001], new Vector2(energyX,y+numY), Color.White);
        }


      if (sparkleMove1 != null) 
        {
        drawSparkle(barX + sparkleMove1.X, barY + sparkleMove1.Y, game);
        // A finished sparkle is cleared only after its last draw, which frees its slot for
        // setGaugeEnergyLevel.
        if (sparkleMove1.Complete) sparkleMove1 = null;
        }
      if (sparkleMove2 != null) 
        {
        drawSparkle(barX + sparkleMove2.X, barY + sparkleMove2.Y, game);
        if (sparkleMove2.Complete) sparkleMove2 = null;
        }
      }

    private void drawColourBar(SpriteBatch spriteBatch, int x, int y, int percent, Color c)
      {
      // Integer division truncates, so 50% gives 177*50/100 = 88 pixels.
      int barWidth = (BAR_WIDTH * percent) / 100;
      spriteBatch.Draw(t2dWhite, new Rectangle(x,y,barWidth, BAR_HEIGHT), c);
      }


    /// <summary>
    /// Triggers five small sparkle bursts in a horizontal row at x-6, x-3, x, x+3 and x+6.
    /// </summary>
    private void drawSparkle(int x, int y, LaserLogicGame game)
      {
      int nearOffset = 3;
      int farOffset = nearOffset*2;
      ProjectMercury.ParticleEffect pe = game.ParticleEffectSparkleSmall;
      pe.Trigger(new Vector2(x,y));
      pe.Trigger(new Vector2(x - nearOffset,y));
      pe.Trigger(new Vector2(x + nearOffset,y));
      pe.Trigger(new Vector2(x - farOffset,y));
      pe.Trigger(new Vector2(x + farOffset,y));
      }
    }
}
