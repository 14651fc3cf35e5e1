/*
 * Asset listing the scenes to build, split into regular and localized scenes. In the editor,
 * OnValidate copies the names of the assigned scene objects into two hidden string lists.
 * GetLocalizedSceneName reads those strings to swap a scene for its language variant when that
 * variant is listed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BriveLor
{
    [CreateAssetMenu(menuName = "BuildSceneList")]
    public class BuildSceneList : ScriptableObject
    {
        /// <summary>
        /// Suffixes added after an underscore to form localized scene names; any language missing
        /// here always gets the unlocalized name.
        /// </summary>
        private static readonly Dictionary<SystemLanguage, string> LanguageSuffixMap = new Dictionary<SystemLanguage, string>()
        {
            {SystemLanguage.French, "fr"},
            {SystemLanguage.Italian, "it"},
            {SystemLanguage.German, "de"},
            {SystemLanguage.Spanish, "es"},
            {SystemLanguage.Russian, "ru"},
            {SystemLanguage.Dutch, "nl"},
            {SystemLanguage.Swedish, "sv"},
            {SystemLanguage.Danish, "da"},
            {SystemLanguage.Finnish, "fi"},
            {SystemLanguage.Norwegian, "nb"}
        };

        public List<UnityEngine.Object> ScenesToBuild;

        public List<UnityEngine.Object> LocalizedScenesToBuild;

        [HideInInspector]
        public List<string> SceneNames;

        [HideInInspector]
        public List<string> LocalizedSceneNames;

        /// <summary>
        /// Without localized scenes this returns the serialized ScenesToBuild list itself, not a
        /// copy; with them it returns a new list of the regular scenes followed by the localized
        /// ones.
        /// </summary>
        public List<UnityEngine.Object> GetSceneList(bool IncludeLocalizedScenes = false)
        {
            if (IncludeLocalizedScenes)
            {
                List<UnityEngine.Object> SceneList = new List<UnityEngine.Object>();
                SceneList.AddRange(ScenesToBuild);
                SceneList.AddRange(LocalizedScenesToBuild);
                return SceneList;
            }
            else
            {
                return ScenesToBuild;
            }
        }

        public string GetLocalizedSceneName(string SceneName, SystemLanguage Language)
        {
            // Determine if there's a localized scene variation for the current language
            if (LanguageSuffixMap.ContainsKey(Language))
            {
                // For example, Level1 with French gives Level1_fr, which is returned only if that
                // exact name is in LocalizedSceneNames; otherwise SceneName comes back unchanged.
                string LocalizedSceneName = SceneName + "_" + LanguageSuffixMap[Language];
                if (LocalizedSceneNames.Contains(LocalizedSceneName))
                {
                    Debug.Log("Localized Scene name from: " + SceneName + " To: " + LocalizedSceneName);
                    return LocalizedSceneName;
                }
            }

            return SceneName;
        }

        private void OnValidate()
        {
            ExtractSceneNames(ScenesToBuild, SceneNames);
            ExtractSceneNames(LocalizedScenesToBuild, LocalizedSceneNames);
        }

        private void ExtractSceneNames(List<UnityEngine.Object> SceneObjectList, List<string> SceneNameList)
        {
            SceneNameList.Clear();

            for (int SceneIndex = 0; SceneIndex < SceneObjectList.Count; SceneIndex++)
            {
                // Empty slots are skipped, so a name's position can differ from its object's
                // position.
                if (SceneObjectList[SceneIndex] != null)
                {
                    SceneNameList.Add(SceneObjectList[SceneIndex].name);
                }
            }
        }
    }
}
