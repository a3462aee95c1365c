using Newtonsoft.Json;
using UnityEngine;

namespace BOX {
    /// <summary>
    /// Rünlemeden önceki leveldatanın string halini json objesine dönüştüren
    /// fonksiyon. Parametre olarak json objelerinin bulunduğu resources/LevelData
    /// klasöründeki level_1 ismindeki levelin bulunduğu json dosyasını seçip okur
    /// </summary>
    public static class LevelDictionary {
        static string LEVEL_JSON_PATH; 

        public static int MaxLevel;

        static LevelDictionary() {
            LEVEL_JSON_PATH = "LevelData/level_";
            MaxLevel = FindMaxLevel();
        }

        private static int FindMaxLevel() {

            int level = 1;

            while(Resources.Load<TextAsset>(LEVEL_JSON_PATH + (level + 1)) != null) {
                level += 1;
            }

            return level;
        }

        public static Board ReadBoardData(int level) {

            TextAsset levelJson = Resources.Load<TextAsset>(LEVEL_JSON_PATH + level);
            return JsonConvert.DeserializeObject<Board>(levelJson.text);
        }
    }
}
