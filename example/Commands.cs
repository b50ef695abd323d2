using System.Globalization;
using System.Text;
using UnityEngine;

namespace BlockLegendsExample
{
    /// <summary>
    /// What a player does, as Unity's input would deliver it: clicks reach an active object that has no disabled collider
    /// (NGUI sends it OnClick), taps on the board press a block (NGUI sends OnPress(true)), keys are pressed for one frame,
    /// sliders are moved; and what a player sees: the scene, the active labels and the board.
    /// </summary>
    public static class Commands
    {
        /// <summary>Clicks the active object of that name ("Parent/Child", or "Name#n" for the n-th (from 0) of several).</summary>
        public static bool Click(string name)
        {
            GameObject go = Find(name);
            if (go == null)
            {
                return false;
            }
            Collider collider = go.GetComponent<Collider>();
            if (collider != null && !collider.enabled)
            {
                return false;
            }
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        /// <summary>The active object of that name; "Name#n" is the n-th (from 0) active object of that name.</summary>
        public static GameObject Find(string name)
        {
            int hash = name.LastIndexOf('#');
            if (hash < 0)
            {
                return GameObject.Find(name);
            }
            int n = int.Parse(name.Substring(hash + 1));
            string plain = name.Substring(0, hash);
            foreach (GameObject go in Engine.Objects)
            {
                if (go.name == plain && go.activeInHierarchy && n-- == 0)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>Taps the block in column x (0 = left) and row y (0 = top).</summary>
        public static bool Tap(int x, int y)
        {
            Grid grid = Object.FindObjectOfType<Grid>();
            if (grid == null || x < 0 || y < 0 || x >= Grid.kNumCols || y >= Grid.kNumRows || grid.mTiles[x, y] == null)
            {
                return false;
            }
            grid.mTiles[x, y].gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        public static bool Slide(string name, float value)
        {
            GameObject go = Find(name);
            UISlider slider = go == null ? null : go.GetComponent<UISlider>();
            if (slider == null)
            {
                return false;
            }
            slider.sliderValue = value;
            return true;
        }

        public static string Letter(TileType type, bool special)
        {
            switch (type)
            {
                case TileType.Coin: return "C";
                case TileType.Chest: return "T";
                case TileType.Magic: return "M";
                case TileType.Sword: return special ? "X" : "S";
                case TileType.Health: return "H";
                case TileType.Shield: return "D";
            }
            return "?";
        }

        public static string Board()
        {
            Grid grid = Object.FindObjectOfType<Grid>();
            if (grid == null)
            {
                return string.Empty;
            }
            StringBuilder board = new StringBuilder();
            for (int y = 0; y < Grid.kNumRows; y++)
            {
                for (int x = 0; x < Grid.kNumCols; x++)
                {
                    Tile tile = grid.mTiles[x, y];
                    board.Append(tile == null ? "." : Letter(tile.tileType, tile.mbSpecial));
                }
                board.Append('\n');
            }
            return board.ToString();
        }

        public static string Show()
        {
            StringBuilder screen = new StringBuilder();
            screen.Append("Scene: ").Append(Application.loadedLevelName).Append('\n');
            foreach (GameObject go in Engine.Objects)
            {
                UILabel label = go.GetComponent<UILabel>();
                if (label != null && go.activeInHierarchy && !string.IsNullOrEmpty(label.text))
                {
                    screen.Append("  ").Append(go.name).Append(": ").Append(label.text.Replace("\n", " / ")).Append('\n');
                }
            }
            string board = Board();
            if (board.Length > 0)
            {
                screen.Append("Board (C coin, T chest, M magic, S sword, X special sword, H health, D shield):\n").Append(board);
            }
            foreach (string control in Engine.GUIControls)
            {
                screen.Append("  [").Append(control).Append("]\n");
            }
            return screen.ToString();
        }

        public static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
