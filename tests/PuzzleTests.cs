/*
 * Plays the tile puzzle through StartTest's commands: loading levels at each difficulty, tapping
 * tiles by grid cell, waiting out timed effects and pressing the manager's and menu's buttons.
 * Boards come from a fixed seed. Tests that need a particular run of moves find it with
 * StartTest's search instead of hard-coding taps. Each test checks visible objects, the piece's
 * animation state, stored prefs and the recorded achievement and analytics calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The puzzle levels, played from the start.</summary>
public class PuzzleTests : StartTest {
	const string Played = "CompletedTutorial=1";

	[Fact]
	public void GeneratedLevelFitsEachDifficulty() {
		Start(Played, "--scene", "LevelGeneration");
		// Expected width and icon for each difficulty from 0 to 6; for example, difficulty 3 gives
		// width 4 and the HardIcon.
		int[] sizes = { 3, 3, 4, 4, 4, 4, 5 };
		string[] icons = { "EasyIcon", "MediumIcon", "MediumIcon", "HardIcon", "HardIcon", "HardIcon", "DamnIcon" };
		for (int diff = 0; diff <= 6; diff++) {
			ApplicationModel.Diff = diff;
			string shown = Do("load LevelGeneration", "show");
			Assert.Equal(sizes[diff], GM.width);
			// Only the icon for this difficulty is active among the four.
			Assert.Equal(new[] { icons[diff] }, new[] { "EasyIcon", "MediumIcon", "HardIcon", "DamnIcon" }.Where(Active));
			Assert.True(Here.StartingTile && Here.Visited);
			Assert.All(Tiles(), t => Assert.True(t.myColor < GM.possiblecolors && t.Shape < GM.possibleshapes));
			Assert.All(Tiles(), t => Assert.NotEqual(Color.white, t.GetComponent<Renderer>().material.color));
			// Move hints appear only on difficulty 0, and there they mark every unvisited tile
			// that is legal from the start.
			Assert.All(Tiles(), t => Assert.Equal(diff == 0 && !t.Visited && Legal(Here, t), t.PossibleTileHelper.activeSelf));
		}
		// The harder scene at difficulty 0 still builds a 4-wide board with 3 colours.
		ApplicationModel.Diff = 0;
		Do("load LevelGenerationHarder");
		Assert.Equal(4, GM.width);
		Assert.Equal(3, GM.possiblecolors);
	}

	[Fact]
	public void TapOnLegalTileMovesThePiece() {
		Start(Played, "--scene", "LevelGeneration");
		_TilePuzzle target = Tiles().First(t => !t.Visited && Legal(Here, t));
		Do(Tap(target));
		Assert.Same(target, Here);
		Assert.True(target.Visited);
		// The count includes the starting tile, so one move gives 2.
		Assert.Equal(2, GM.TilesVisited);
		Assert.Equal(1, ApplicationModel.TotalMovesTA);
		Assert.Equal(target.Shape, Piece.Shape);
		Assert.Equal(target.myColor, Piece.CurrentColor);
		// Taps are blocked right after a move and allowed again within 0.2 seconds.
		Assert.False(ApplicationModel.CanClick);
		Do("wait 0.2");
		Assert.True(ApplicationModel.CanClick);
		Assert.All(Tiles(), t => Assert.Equal(!t.Visited && Legal(Here, t), t.PossibleTileHelper.activeSelf));
	}

	[Fact]
	public void RefusedAndDiagonalTapsShowWhy() {
		Start(Played, "--scene", "LevelGenerationHarder");
		_TilePuzzle start = Here;
		// Take a tile in the start's row or column and force it to differ in both colour and
		// shape: with 3 colours, (c + 1) % 3 never equals c, and 1 - s turns shape 0 into 1 and 1
		// into 0.
		_TilePuzzle wrong = Tiles().First(t => !t.Visited && (X(t) == X(start) || Y(t) == Y(start)));
		wrong.myColor = (start.myColor + 1) % 3;
		wrong.Shape = 1 - start.Shape;
		string output = Do(Tap(wrong));
		Assert.Same(start, Here);
		Assert.Contains(GM.NotifText.visible, s => s.StartsWith("Can't move here RGBA(1.00, 0.00"));
		Assert.True(GM.TalkPlane.activeSelf);
		// The two markers name the colour and the shape that block the move, sorted by the text
		// after their first three letters.
		Assert.Equal(new[] { wrong.myColor == 1 ? "NotBlue" : "NotGreen", wrong.Shape == 1 ? "NotCircle3" : "NotSquare3" },
			GameObject.FindGameObjectsWithTag("CanCannot").Select(go => go.name).OrderBy(n => n.Substring(3)));
		Assert.Equal("Nonono", Piece.anim.state);
		Assert.Contains("iTweenEvent CamShake played", output);

		// A diagonal tile differs from the start in both coordinates; it is tapped one second
		// after the refusal above.
		_TilePuzzle diagonal = Tiles().First(t => X(t) != X(start) && Y(t) != Y(start));
		Do("wait 1", Tap(diagonal));
		Assert.Same(start, Here);
		Assert.Equal(new[] { "NoDiagonal", "YesHorizontal" }, GameObject.FindGameObjectsWithTag("CanCannot").Select(go => go.name));
		// The diagonal markers are still shown at 1.9 seconds, and by 2.1 seconds they are gone
		// along with the talk plane.
		Do("wait 1.9");
		Assert.True(GM.NoDiagonal.activeSelf);
		Do("wait 0.2");
		Assert.Empty(GameObject.FindGameObjectsWithTag("CanCannot"));
		Assert.False(GM.TalkPlane.activeSelf);
	}

	[Fact]
	public void LastTileWinsAndCountsTheStreak() {
		Start(Played + " HardLevelsBeaten=9", "--scene", "LevelGeneration", "--platform", "Android");
		ApplicationModel.Diff = 6;
		ApplicationModel.LevelsBeatInARow = 4;
		Do("load LevelGeneration");
		Solve();
		Do("wait 1");
		Assert.True(GM.VictoryLabel.activeSelf);
		Assert.Equal("Yay", Piece.anim.state);
		// Winning difficulty 6 sets BeatDamn and raises HardLevelsBeaten from 9 to 10.
		Assert.Equal(new[] { 1, 10 }, new[] { Pref("BeatDamn"), Pref("HardLevelsBeaten") });
		Assert.Equal(new[] { "GooglePlayManager.reportAchievementById(YOUR_HOWDIDYOU_ACHIEVEMENT_ID)",
			"GooglePlayManager.reportAchievementById(YOUR_DAMNHARD_ACHIEVEMENT_ID)" }, Services.Asked.Where(a => a.Contains("report")));
		// Exactly one analytics event is sent, named LevelClear6 for difficulty 6.
		Assert.Equal("LevelClear6", Countly.Sent.Single().Key);

		ApplicationModel.Diff = 0;
		Do("press _GameManager NewLevel");
		Solve();
		// Two wins on top of the starting streak of 4 give 6, and the easy win adds no achievement
		// report.
		Assert.Equal(6, ApplicationModel.LevelsBeatInARow);
		Assert.Equal(1, Pref("BeatEasy"));
		Assert.Equal(2, Services.Asked.Count(a => a.Contains("report")));
	}

	[Fact]
	public void NoMoveLeftShowsTheSadPiece() {
		Start(Played, "--scene", "LevelGenerationHarder");
		// The search stops at a state where tiles are still unvisited but none is legal from where
		// the piece stands.
		Play(Path((at, left) => left.Count > 0 && !left.Any(t => Legal(at, t))));
		Do("wait 1");
		Assert.True(GM.NoMoreMovesLabel.activeSelf);
		Assert.Equal("IdleSad", Piece.anim.state);
		Assert.False(GM.VictoryLabel.activeSelf);
	}

	[Fact]
	public void UndoStepsBackOneTile() {
		Start(Played, "--scene", "LevelGeneration");
		_TilePuzzle start = Here;
		_TilePuzzle first = Tiles().First(t => !t.Visited && Legal(start, t));
		Do(Tap(first), "wait 0.3");
		Assert.False(GM.UndoCant.activeSelf);
		// The streak is set just before the undo so the test can see undo clear it.
		ApplicationModel.LevelsBeatInARow = 3;
		Do("press _GameManager TellPlayerToUndo", "wait 0.3");
		Assert.Same(start, Here);
		Assert.False(first.Visited);
		Assert.Equal(1, GM.TilesVisited);
		Assert.Equal(0, ApplicationModel.LevelsBeatInARow);
		Assert.True(GM.UndoCant.activeSelf);
		// Undo on the start tile changes nothing: the piece stays, and one entry is left in the
		// undo list.
		Do("press _GameManager TellPlayerToUndo", "wait 0.3");
		Assert.Same(start, Here);
		Assert.Single(Piece.UndoList);
	}

	[Fact]
	public void ResetRestartsTheBoardUntilWon() {
		Start(Played, "--scene", "LevelGenerationHarder");
		_TilePuzzle start = Here;
		// A start shape of 2 shows that reset puts the start tile's shape back on the piece, with
		// the triangle visual.
		start.Shape = 2;
		// Stop after two taps: left starts as every tile but the start, so Count - 3 unvisited
		// tiles means two more were visited.
		Play(Path((at, left) => left.Count == Tiles().Count - 3));
		Do("press _GameManager Reset", "wait 0.3");
		Assert.Same(start, Here);
		Assert.Equal(new[] { start }, Tiles().Where(t => t.Visited));
		Assert.Equal(Tiles().Count, GM.TilesTotal);
		Assert.Equal(1, GM.TilesVisited);
		Assert.Equal(2, Piece.Shape);
		Assert.True(Piece.visualTriangle.activeSelf && !Piece.visualSphere.activeSelf);

		// After the board is won, reset leaves every tile visited.
		start.Shape = 0;
		Piece.Shape = 0;
		Solve();
		Do("press _GameManager Reset", "wait 0.3");
		Assert.All(Tiles(), t => Assert.True(t.Visited));
	}

	[Fact]
	public void NewLevelEasierAndHarderLoadTheirScenes() {
		Start(Played, "--scene", "LevelGeneration");
		GameObject board = Here.gameObject;
		Do("press _GameManager NewLevel");
		Assert.Equal("LevelGeneration", Scene);
		// A new level reloads the scene, so the piece stands on a new tile object.
		Assert.NotSame(board, Here.gameObject);
		Do("press _GameManager Harder");
		Assert.Equal("LevelGenerationHarder", Scene);
		Do("press _GameManager Easier");
		Assert.Equal("LevelGeneration", Scene);
	}

	[Fact]
	public void DifficultyButtonsAndPrompt() {
		Start(Played, "--scene", "LevelGeneration");
		ApplicationModel.PlayedWithoutAds = 7;
		Do("load LevelGeneration");
		Assert.True(GM.TryNewDifficulty.activeSelf);
		Do("press Menu ToggleDifficulty");
		Assert.Equal(1, Pref("HasChangedDiffBefore"));
		Assert.False(GM.TryNewDifficulty.activeSelf);
		Assert.True(Active("DifficultyButtons") && !Active("RegularMenu"));
		Do("press Menu ToggleDifficulty");
		Assert.True(!Active("DifficultyButtons") && Active("RegularMenu"));

		string[] buttons = { "SetEasy", "SetMedium", "SetHard", "SetDamn" };
		for (int i = 0; i < 4; i++) {
			ApplicationModel.LevelsBeatInARow = 2;
			Do("press Menu " + buttons[i]);
			// Button i sets difficulty 2 * i (0, 2, 4, 6), clears the streak and builds a board of
			// that difficulty's width.
			Assert.Equal(2 * i, ApplicationModel.Diff);
			Assert.Equal(0, ApplicationModel.LevelsBeatInARow);
			Assert.Equal(new[] { 3, 4, 4, 5 }[i], GM.width);
		}
	}

	[Fact]
	public void EveryFifthTapOnTheMascotBurps() {
		Start(Played);
		// Four taps and half a second give no burp; the fifth tap's burp comes between 0.1 and
		// 0.25 seconds after it.
		string output = Do("press Mascot ClickedMe", "press Mascot ClickedMe", "press Mascot ClickedMe", "press Mascot ClickedMe", "wait 0.5");
		Assert.DoesNotContain("SFX Burp", output);
		output = Do("press Mascot ClickedMe", "wait 0.1");
		Assert.DoesNotContain("SFX Burp", output);
		output = Do("wait 0.15");
		Assert.Contains("SFX Burp", output);
		Assert.Equal("Yay", GameObject.Find("Mascot").GetComponent<Animator>().state);
	}

	[Fact]
	public void IPhoneHidesQuitAndMovesTutorialButton() {
		Start(Played, "--platform", "IPhonePlayer");
		Assert.False(Active("QuitButton"));
		// On iPhone the tutorial button is moved; on Android it stays at the origin.
		Assert.Equal(new Vector3(-96.36f, -181.52f, 0f), GameObject.Find("TutorialButton").transform.localPosition);
		Start(Played, "--platform", "Android");
		Assert.True(Active("QuitButton"));
		Assert.Equal(new Vector3(0, 0, 0), GameObject.Find("TutorialButton").transform.localPosition);
	}
}
