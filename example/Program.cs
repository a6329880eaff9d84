/*
 * Stands up the game's components without an editor and drives them from the console. Build gives
 * each listed type its own root GameObject, wires the few references that need particular objects,
 * then lets Fill create or share every still-empty view field by reflection, and finally hands the
 * Initializer its awake and start lists. Run reads one command per line and turns it into Wait,
 * Click or Host.Focus, so game time only advances through Wait's fixed steps. Main calls Build
 * before Run, so every command acts on the scene just built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Belvovia;
using Belvovia.Achievements;
using Belvovia.Ads;
using Belvovia.Bonus;
using Belvovia.ES2Persistence;
using Belvovia.PopUp;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Does the host's part: builds the game's scene, runs its frames and passes on clicks and
    /// focus typed on standard input (wait S, click NAME, focus true|false).
    /// </summary>
    public class GameScene
    {
        /// <summary>
        /// Length of one frame in seconds. Wait also sleeps this long per frame, so game time and
        /// clock time advance together at 20 frames per second.
        /// </summary>
        public const float FrameSeconds = 0.05f;

        /// <summary>
        /// One component per type from Build's order list, keyed by its exact type. Types outside
        /// that list, such as Studio or Initializer, are never stored here.
        /// </summary>
        readonly Dictionary<Type, Component> components = new Dictionary<Type, Component>();

        /// <summary>
        /// Array sizes of the views, set by hand as in the editor.
        /// </summary>
        static readonly Dictionary<string, int> arraySizes = new Dictionary<string, int>
        {
            { "Icon", 5 }, { "levelAnim", 5 }, { "dots", 4 }, { "indicator", 4 }, { "trophies", 2 }, { "itemViews", 3 },
        };

        public T Get<T>() where T : Component
        {
            // The cast cannot fail for a stored type, because each entry was created by
            // AddComponent of its own key type. Any other T throws KeyNotFoundException from the
            // dictionary.
            return (T)components[typeof(T)];
        }

        /// <summary>
        /// With saveFolder given, Application.persistentDataPath points there; with null it is left
        /// as it is.
        /// </summary>
        public static GameScene Build(string saveFolder = null)
        {
            Host.NewScene();
            if (saveFolder != null) Application.persistentDataPath = saveFolder;
            var scene = new GameScene();
            // Creation order. Each type gets its own root GameObject named after the type, which
            // matters because SceneComponent shares only components that sit on root objects.
            Type[] order =
            {
                typeof(PersistenceManager), typeof(TimeManager), typeof(FSM), typeof(BuildingScrollSnap), typeof(Prize),
                typeof(TrophyTablePresenter), typeof(TrophyPresenter), typeof(SelectStudioPresenter), typeof(StudioPresenter),
                typeof(TopUIPresenter), typeof(SoundEffect), typeof(SettingPanelPresenter), typeof(CircleOfflinePresenter),
                typeof(RateUsPresenter), typeof(AchievementPresenter), typeof(AdsManager), typeof(UnlockPersistence),
                typeof(PropsPresenter), typeof(ProfilePanelPresenter), typeof(ProfileDetailPresenter), typeof(CompensationCircleView),
                typeof(EnterNameTutorialPresenter), typeof(PrestigePopUpPresenter), typeof(BonusPresenter),
                typeof(DecorationTutorialPresenter), typeof(EvolveTutorialPresenter), typeof(PageSelectionView),
                typeof(StudioBuildingView), typeof(SecretItemPersistence), typeof(CloudSavePersistence), typeof(GenrePersistence),
                typeof(TalentTablePresenter), typeof(TVShowTablePresenter), typeof(MentorPresenter), typeof(PerkPersistence),
                typeof(PerkPersistencePrestige), typeof(PlayerPersistence), typeof(DirectorPopUpPresenter), typeof(LaunchingPresenter),
                typeof(UpgradeTalentTutorialPresenter), typeof(FasterButton),
            };
            // All components are added before any Fill call, so every Fill below can find them as
            // shared scene components instead of making private copies.
            foreach (Type type in order)
                scene.components[type] = AddComponent(new GameObject(type.Name), type);

            // Shared references and named objects, set by hand.
            var studios = new Studio[2];
            // Two studios, numbered 0 and 1, each on its own root object and filled at once. Their
            // empty fields can already resolve to the components added above.
            for (int i = 0; i < studios.Length; i++)
            {
                studios[i] = new GameObject("Studio" + i).AddComponent<Studio>();
                studios[i].studioNumber = i;
                Fill(studios[i]);
            }
            // References are set by hand before the general Fill pass further down. Fill skips any
            // field that is already non-null, so these choices survive that pass.
            scene.Get<SelectStudioPresenter>().studios = studios;
            var academy = new GameObject("Academy").AddComponent<Building>();
            scene.Get<UnlockPersistence>().buildings = new[] { academy };
            // Child<T> creates an active child under the presenter and fills the new view. Its
            // building is then pointed at the academy so it holds that exact object.
            var tutorialView = Child<UpgradeTalentTutorialView>(scene.Get<UpgradeTalentTutorialPresenter>(), "view");
            tutorialView.building = academy;
            scene.Get<UpgradeTalentTutorialPresenter>().view = tutorialView;
            // A second page view for the tutorial, kept inactive from the start.
            var pageTutorial = Child<PageSelectionView>(scene.Get<UpgradeTalentTutorialPresenter>(), "pageSelectionTutorial");
            pageTutorial.gameObject.SetActive(false);
            scene.Get<UpgradeTalentTutorialPresenter>().pageSelectionTutorial = pageTutorial;
            // Four decoration objects under the props presenter, all created inactive. The array
            // keeps the order of these names.
            var decorations = new List<GameObject>();
            foreach (string name in new[] { "Bush Decoration", "Golden Speaker", "Fame Statue", "Poster Decoration" })
                decorations.Add(Child(scene.Get<PropsPresenter>().gameObject, name, false));
            scene.Get<PropsPresenter>().decorations = decorations.ToArray();
            // The compensation pop-up is not in the components dictionary, so it is filled here by
            // hand. Its frame starts hidden because PopUpLargePresenter shows it in OnEnter and
            // hides it again in OnExit.
            var compensation = new GameObject("CompensationPopUp").AddComponent<PopUpLargePresenter>();
            Fill(compensation);
            compensation.defaultThings.gameObject.SetActive(false);
            scene.Get<FSM>().statePopupCompensation = compensation;

            // General pass over every scene component; anything set above is skipped as non-null.
            foreach (Component component in scene.components.Values)
                Fill(component);
            // defaultThings exists only because the pass above created it, so this line must come
            // after that pass.
            scene.Get<LaunchingPresenter>().defaultThings.gameObject.SetActive(false);

            // The Initializer receives the components in the order of these two lists. Every type
            // listed must also be in the order array, or the dictionary lookup throws, and each
            // must be a MonoBehaviour, or the cast throws.
            var initializer = new GameObject("Initializer").AddComponent<Initializer>();
            foreach (Type type in new[] { typeof(CloudSavePersistence), typeof(GenrePersistence), typeof(TalentTablePresenter),
                typeof(TVShowTablePresenter), typeof(MentorPresenter), typeof(PerkPersistence), typeof(PlayerPersistence),
                typeof(DirectorPopUpPresenter), typeof(LaunchingPresenter) })
                initializer.awakeOrder.Add((MonoBehaviour)scene.components[type]);
            foreach (Type type in new[] { typeof(PerkPersistence), typeof(PlayerPersistence), typeof(UpgradeTalentTutorialPresenter) })
                initializer.startOrder.Add((MonoBehaviour)scene.components[type]);
            return scene;
        }

        /// <summary>
        /// Calls AddComponent&lt;T&gt; with a type known only at run time. Reflection closes the
        /// generic method over type and invokes it on the GameObject, returning the new component.
        /// </summary>
        static Component AddComponent(GameObject gameObject, Type type)
        {
            return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(gameObject, null);
        }

        /// <summary>
        /// Creates a named GameObject under parent with the given active state.
        /// </summary>
        static GameObject Child(GameObject parent, string name, bool active)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            child.SetActive(active);
            return child;
        }

        /// <summary>
        /// An active child holding a new T, filled right away so its own view fields are ready
        /// before it is returned.
        /// </summary>
        static T Child<T>(Component owner, string name) where T : Component, new()
        {
            var child = Child(owner.gameObject, name, true).AddComponent<T>();
            Fill(child);
            return child;
        }

        /// <summary>
        /// Fills each empty view field: a scene component of that type when there is one, else a
        /// child object holding it. Plain GameObjects (panels, hands) start hidden.
        /// </summary>
        static void Fill(Component owner)
        {
            // Only public instance fields are considered; private and static fields stay as they
            // are.
            foreach (FieldInfo field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Non-null fields are never replaced. This keeps Build's hand-set references and
                // field initializers intact; for example, MentorPresenter.mentors starts as an
                // empty array and is skipped.
                if (field.GetValue(owner) != null) continue;
                Type type = field.FieldType;
                // A named array gets a group child holding one element per slot. For example,
                // indicator on PageSelectionView becomes a GameObject[4] whose elements are hidden
                // children indicator0 to indicator3 under a child named indicator. Array fields
                // whose name is not in arraySizes stay null.
                if (type.IsArray && arraySizes.ContainsKey(field.Name))
                {
                    var group = Child(owner.gameObject, field.Name, true);
                    var array = Array.CreateInstance(type.GetElementType(), arraySizes[field.Name]);
                    for (int i = 0; i < array.Length; i++)
                        array.SetValue(Make(group, field.Name + i, type.GetElementType()), i);
                    field.SetValue(owner, array);
                }
                else if (type == typeof(AudioClip))
                    field.SetValue(owner, new AudioClip { name = field.Name, length = 0.5f });
                else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                    field.SetValue(owner, Make(owner.gameObject, field.Name, type));
            }
        }

        /// <summary>
        /// Resolves the value for one field. A GameObject is always a new hidden child. A component
        /// first looks for a shared scene instance; a DecorationTutorialPresenter field anywhere,
        /// for example, receives the root one from Build. Only when none is found is a new active
        /// child created, and then filled in turn.
        /// </summary>
        static object Make(GameObject parent, string name, Type type)
        {
            if (type == typeof(GameObject))
                return Child(parent, name, false);
            Component shared = SceneComponent(type);
            if (shared != null)
                return shared;
            var made = AddComponent(Child(parent, name, true), type);
            Fill(made);
            return made;
        }

        /// <summary>
        /// The scene component (a root object's) of that type, or null.
        /// </summary>
        static Component SceneComponent(Type type)
        {
            // FindObjectOfType<T> is called through reflection for the same reason as
            // AddComponent. A match is shared only when the type derives from MonoBehaviour and
            // the object has no parent, so a match found on a child object gives null.
            var found = (Component)typeof(UnityEngine.Object).GetMethod("FindObjectOfType").MakeGenericMethod(type).Invoke(null, null);
            return found != null && type.IsSubclassOf(typeof(MonoBehaviour)) && found.transform.parent == null ? found : null;
        }

        /// <summary>
        /// Runs frames for the given seconds, in real time.
        /// </summary>
        public static void Wait(double seconds)
        {
            // The frame count is seconds / FrameSeconds, rounded to the nearest whole number with
            // ties to even. So wait 1 runs 20 frames, wait 0.02 runs none, wait 0.025 rounds 0.5
            // down to none, and a zero or negative time runs none.
            for (int frames = (int)Math.Round(seconds / FrameSeconds); frames > 0; frames--)
            {
                // Each frame sleeps 50 ms before Host.Frame, so a wait takes about as long on the
                // clock as it does in game time.
                Thread.Sleep((int)(FrameSeconds * 1000));
                Host.Frame(FrameSeconds);
            }
        }

        /// <summary>
        /// Clicks the Button on the active GameObject of that name or path.
        /// </summary>
        public static bool Click(string name)
        {
            // A missing object and an object without a Button both print the same message and
            // return false.
            GameObject target = GameObject.Find(name);
            Button button = target == null ? null : target.GetComponent<Button>();
            if (button == null)
            {
                Console.WriteLine("No active button " + name);
                return false;
            }
            // The listeners are invoked directly; nothing here checks whether the button is
            // interactable.
            button.onClick.Invoke();
            return true;
        }

        public static void Run(TextReader input)
        {
            // One frame runs before the first command is read.
            Host.Frame(FrameSeconds);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // The line is split at the first space only, so a click target may itself contain
                // spaces: "click Canvas/Ok Button" keeps "Canvas/Ok Button" whole.
                string[] words = line.Trim().Split(' ', 2);
                Console.WriteLine("> " + line.Trim());
                // Numbers are parsed with the invariant culture, so wait 0.5 means half a second
                // whatever the machine's locale. A value that double.Parse or bool.Parse rejects
                // throws, and nothing in Run catches it.
                if (words[0] == "wait" && words.Length == 2)
                    Wait(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                else if (words[0] == "click" && words.Length == 2)
                    Click(words[1]);
                else if (words[0] == "focus" && words.Length == 2)
                    Host.Focus(bool.Parse(words[1]));
                else if (words[0] != "")
                    Console.WriteLine("Commands: wait S, click NAME, focus true|false");
            }
        }

        /// <summary>
        /// Builds with the default save location, prints that location, then reads commands from
        /// the console until input ends.
        /// </summary>
        public static void Main()
        {
            Build();
            Console.WriteLine("Save folder: " + Application.persistentDataPath);
            Run(Console.In);
        }
    }
}
