/*
 * Runs the multiplayer board-size menu: four level buttons stacked down the centre, a Back button
 * to their left and a pointer cursor. update acts on one input per frame, either moving the
 * cursor, leaving the screen or opening the teleport dialog for the chosen size. While that dialog
 * is open it takes the input until A starts play on PlayMulti or B closes it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace LaserLogic
{
  class ScreenPuzzleSelectionMulti : ScreenBaseClass
  {
    /// <summary>
    /// Vertical pixels between stacked level buttons.
    /// </summary>
    private static int V_GAP = 2;
    /// <summary>
    /// Column and row are static, so the selection survives across instances and visits; cursorJ
    /// runs from Puzzle.PSI_6X6 to Puzzle.PSI_12X12.
    /// </summary>
    private static int cursorI = 0;//-1=Back,0=Level
    private static int cursorJ = 0;
    
    /// <summary>
    /// Static, so every instance uses the game given to the most recently constructed one.
    /// </summary>
    private static LaserLogicGame game;

    /// <summary>
    /// Board-size index whose teleport dialog is open, or -1 for none; it is copied from cursorJ,
    /// and cursor moves are skipped while it is set, so the two stay equal.
    /// </summary>
    private int teleportDialogIndex = -1;

    private static Texture2D t2dLevel6x6, t2dLevel6x6Selected, t2dLevel8x8, t2dLevel8x8Selected,
                  t2dLevel10x10, t2dLevel10x10Selected, t2dLevel12x12, t2dLevel12x12Selected,
                  t2dBack, t2dBackSelected;


    public ScreenPuzzleSelectionMulti(LaserLogicGame g) { game = g; }

    public void loadContent(Microsoft.Xna.Framework.Content.ContentManager Content)
      {
      t2dLevel6x6         = Content.Load<Texture2D>("board\\multi-6x6");
      t2dLevel6x6Selected = Content.Load<Texture2D>("board\\multi-6x6-selected");

      t2dLevel8x8         = Content.Load<Texture2D>("board\\multi-8x8");
      t2dLevel8x8Selected = Content.Load<Texture2D>("board\\multi-8x8-selected");

      t2dLevel10x10         = Content.Load<Texture2D>("board\\multi-10x10");
      t2dLevel10x10Selected = Content.Load<Texture2D>("board\\multi-10x10-selected");

      t2dLevel12x12         = Content.Load<Texture2D>("board\\multi-12x12");
      t2dLevel12x12Selected = Content.Load<Texture2D>("board\\multi-12x12-selected");

      t2dBack         = Content.Load<Texture2D>("board\\menu-back");
      t2dBackSelected = Content.Load<Texture2D>("board\\menu-back-selected");
      }


    /// <summary>
    /// Write-only access to the static column: -1 puts the cursor on Back, 0 on the level buttons.
    /// </summary>
    public static int CursorI { set { cursorI = value; } }


    public override void update(GameTime gameTime, InputStates iss)
      {
      // Each branch returns, so the dialog's own update runs only when A, B and Y were not
      // pressed.
      if (teleportDialogIndex != -1) //dialog for number of teleports open
        {
        TeleportDialog td = game.getTeleportDialog(teleportDialogIndex);    
        if (iss.wasA()) 
          {
          // cursorJ still equals teleportDialogIndex here, so the chosen size and the dialog's
          // teleport count start the puzzle.
          game.initNewPuzzleMulti(cursorJ, td.nTeleports);
          game.setLevelPuzzleGraphics(cursorJ, Puzzle.PI_GENERATE_RANDOM);
          teleportDialogIndex = -1;
          game.moveToScreen("PlayMulti");
          return;
          }

          if (iss.wasB())
          {
          teleportDialogIndex = -1;
          SoundManager.playHideShowSound();
          return;
          }

        // The market place opens without closing the dialog.
        if (iss.wasY())
          {
          game.showMarketPlace();
          return;
          }

        td.update(gameTime, iss);
        return;         
        }
        
      // Rows wrap: Up from PSI_6X6 lands on PSI_12X12 and Down from PSI_12X12 on PSI_6X6; on Back
      // the rows cannot move.
      if (iss.wasUpKDLR(gameTime))
        {
        if (cursorI == -1) { SoundManager.playNotAllowedSound(); return; }
        cursorJ--;
        if (cursorJ < Puzzle.PSI_6X6) cursorJ = Puzzle.PSI_12X12;
        SoundManager.playCursorMoveSound();
        return;
        }
      if (iss.wasDownKDLR(gameTime))
        {
        if (cursorI == -1) { SoundManager.playNotAllowedSound(); return; }
        cursorJ++;
        if (cursorJ > Puzzle.PSI_12X12) cursorJ = Puzzle.PSI_6X6;
        SoundManager.playCursorMoveSound();
        return;
        }

      // Left moves only from the levels to Back and Right only back again; any other sideways move
      // plays the refusal sound.
      if (iss.wasLeftKDLR(gameTime))
        {
        if (cursorI == -1) { SoundManager.playNotAllowedSound(); return; }
        cursorI = -1; 
        SoundManager.playCursorMoveSound();
        return;
        }
      if (iss.wasRightKDLR(gameTime))
        {
        if (cursorI == -1) 
          {
          cursorI = 0; 
          SoundManager.playCursorMoveSound();
          return;
          }
        SoundManager.playNotAllowedSound();
        return;
        }


      if (iss.wasA())
        {
        if (cursorI == -1)
          {
          game.moveToScreen("MainMenu");
          return;
          }
        // A on a level opens that size's teleport dialog rather than starting play.
        teleportDialogIndex = cursorJ;
        SoundManager.playHideShowSound();
        return;
        }

      if (iss.wasB())
        {
        game.moveToScreen("MainMenu");
        return;        
        }

      if (iss.wasY())
        {
        game.showMarketPlace();
        return;
        }

      }


    public override void draw(GameTime gameTime, SpriteBatch spriteBatch, int offset)
      {
      // offset shifts the whole layout sideways.
      int x = game.CentreX + offset;
      int y = LaserLogicGame.SAFE_Y + 120;
      int cursorY = 0;

      Texture2D t2d = game.T2DVersus;
      // The versus title is centred with its bottom 18 pixels above the first button.
      spriteBatch.Draw(t2d, new Vector2(x - (t2d.Width/2), y - 18 - (t2d.Height)), Color.White); 

      DrawHelper.drawBorderSquares(spriteBatch, x - 184, y - 23, 23, 29, Background.T2DBackground);      

      t2d = t2dLevel6x6;//6x6
      // The highlighted button stores its vertical middle in cursorY for the pointer.
      if (cursorI == 0 && cursorJ == Puzzle.PSI_6X6) { t2d = t2dLevel6x6Selected; cursorY = y + t2d.Height/2; }
      spriteBatch.Draw(t2d, new Vector2(x - (t2d.Width/2), y), Color.White); 
      y += t2d.Height + V_GAP;

      t2d = t2dLevel8x8;//8x8
      if (cursorI == 0 && cursorJ == Puzzle.PSI_8X8) { t2d = t2dLevel8x8Selected; cursorY = y + t2d.Height/2; }
      spriteBatch.Draw(t2d, new Vector2(x - (t2d.Width/2), y), Color.White); 
      y += t2d.Height + V_GAP;

      t2d = t2dLevel10x10;//10x10
      if (cursorI == 0 && cursorJ == Puzzle.PSI_10X10) { t2d = t2dLevel10x10Selected; cursorY = y + t2d.Height/2; }
      spriteBatch.Draw(t2d, new Vector2(x - t2d.Width/2, y), Color.White); 
      y += t2d.Height + V_GAP;

      t2d = t2dLevel12x12;//12x12
      if (cursorI == 0 && cursorJ == Puzzle.PSI_12X12) { t2d = t2dLevel12x12Selected; cursorY = y + t2d.Height/2; }
      spriteBatch.Draw(t2d, new Vector2(x - t2d.Width/2, y), Color.White); 
      y += t2d.Height + V_GAP;

            
      t2d = t2dBack;//BACK
      if (cursorI == -1) { t2d = t2dBackSelected; cursorY = y + t2d.Height/2; }
      // Back's right edge sits 200 pixels left of the centre line, 32 pixels below the next free
      // slot.
      spriteBatch.Draw(t2d, 
                          new Vector2(x - (200 + t2d.Width), y + 32), 
                          Color.White); 
      
      //FINALLY, BLOODY DRAW THE CURSOR IF WE'VE GOT TO............
      if (teleportDialogIndex != -1) 
        { 
        // Bigger boards push the dialog down: 0, 40, 80 or 100 pixels below SAFE_Y + 100.
        int teleportY = LaserLogicGame.SAFE_Y + 100;
        if (teleportDialogIndex == Puzzle.PSI_8X8) teleportY += 40;   
        else if (teleportDialogIndex == Puzzle.PSI_10X10) teleportY += 80;
        else if (teleportDialogIndex == Puzzle.PSI_12X12) teleportY += 100; 
        game.getTeleportDialog(teleportDialogIndex).draw(spriteBatch, x + 10, teleportY, game);
        }
      else 
        {
        // t2d still holds a Back texture here, so with its width W the pointer sits at x + W/2 -
        // 40 on the levels and x - W/2 - 180 on Back.
        int cursorX = x + t2d.Width/2 - 40;      
        if (cursorI == -1) cursorX -= (140 + t2d.Width);
        spriteBatch.Draw(game.T2DCursorPoint[0], 
                                new Vector2(cursorX, cursorY), 
                                Color.White); 
        }
      }

    public override void resetScreen() 
      { 
      // Only the dialog closes; the static cursor keeps its place.
      teleportDialogIndex = -1; 
      }
  }
}
