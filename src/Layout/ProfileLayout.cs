/*
 * Registers the profile-related prefabs and builds each one in code the same way. Each has a root
 * holding its driving script, whose fields are set to new labels, containers and buttons that call
 * the script's methods. The profile has two tab pages switched by toggles and embeds the XP bar.
 * The XP bar builder is public so other end menus can reuse it. Both notification prefabs add a
 * UINotification beside their own script, and the level-up menu wires its close button to a helper
 * component added to itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The profile and what opens from it: stats, quests, cloud saves, the XP bar and the level-up screens.
/// </summary>
public static class ProfileLayout
{
    public static void Register()
    {
        Layout.Prefab("UI/UIProfile", Profile);
        Layout.Prefab("UI/UIGameStat", GameStat);
        Layout.Prefab("UI/UIQuestItem", QuestItem);
        Layout.Prefab("UI/UIQuestNotification", QuestNotification);
        Layout.Prefab("UI/UIGoogleCloudSaveLoader", CloudSaveLoader);
        Layout.Prefab("UI/UIGoogleCloudSaveItem", CloudSaveItem);
        Layout.Prefab("UI/LevelUpMenu", LevelUpMenu);
        Layout.Prefab("UI/LevelUpNotification", LevelUpNotification);
    }

    /// <summary>
    /// Tabs in a group, each showing its page while on; the quests tab also opens the quests (OpenQuestsTab).
    /// </summary>
    static GameObject Profile()
    {
        UIProfile profile = Layout.Child<UIProfile>(null, "UIProfile");
        GameObject root = profile.gameObject;
        ToggleGroup group = Layout.Child<ToggleGroup>(root, "ProfileTabs");
        Toggle statsTab = Layout.Toggle(group.gameObject, "StatsTab", "Stats", group);
        profile.questToggle = Layout.Toggle(group.gameObject, "QuestsTab", "Quests", group);
        // The quests tab also gets a Button, so a click both switches the page and runs
        // OpenQuestsTab.
        profile.questToggle.gameObject.AddComponent<Button>().onClick.AddListener(profile.OpenQuestsTab);
        // profileTabs lists the stats tab first and the quests tab second.
        profile.profileTabs = new List<Toggle> { statsTab, profile.questToggle };
        // This is set before any listener is added, so it does not call SetActive on the stats
        // page.
        statsTab.isOn = true;

        GameObject statsPage = Layout.Child(root, "StatsPage");
        statsPage.AddComponent<UIGameStatsLoader>().StatsContainer = Layout.Child(statsPage, "StatsContainer");
        // Each page follows its toggle's state, shown when on and hidden when off; because both
        // toggles share one group, turning quests on turns stats off and hides the stats page.
        statsTab.onValueChanged.AddListener(statsPage.SetActive);
        GameObject questsPage = Layout.Child(root, "QuestsPage");
        questsPage.AddComponent<UIQuestsLoader>().QuestsContainer = Layout.Child(questsPage, "QuestsContainer");
        // The quests toggle starts off and no change event has fired, so its page is hidden by
        // hand to match.
        questsPage.SetActive(false);
        profile.questToggle.onValueChanged.AddListener(questsPage.SetActive);

        XPBar(root);

        // GetComponent searches only the button's own object, so the button's Text must sit there.
        profile.logInOutButtonText = Layout.Button(root, "LogInOutButton", "Log In", profile.LogInOutGooglePlus).GetComponent<Text>();
        // The cloud save manager instance is looked up when the button is clicked, not when it is
        // built.
        Layout.Button(root, "CloudSavesButton", "Cloud Saves", () => Singleton<VELTEREL_CloudSaveManager>.Instance.OpenCustomCloudSaveUI());
        Layout.Button(root, "ProfileCloseButton", "Close", profile.CloseMenu);
        return root;
    }

    /// <summary>
    /// The XP bar, where XP is seen to grow: the profile and the level end menus.
    /// </summary>
    public static void XPBar(GameObject parent)
    {
        XPBarScript bar = Layout.Child<XPBarScript>(parent, "XPBar");
        // The Slider goes on the bar's own object and is stored as XPBar; the level and XP labels
        // all start at "0".
        bar.XPBar = bar.gameObject.AddComponent<Slider>();
        bar.LevelText = Layout.Label(bar.gameObject, "XPLevel", "0");
        bar.CurrentXPText = Layout.Label(bar.gameObject, "CurrentXP", "0");
        bar.RequiredXPText = Layout.Label(bar.gameObject, "RequiredXP", "0");
    }

    static GameObject GameStat()
    {
        UIGameStat stat = Layout.Child<UIGameStat>(null, "UIGameStat");
        stat.DescriptionText = Layout.Label(stat.gameObject, "StatName", string.Empty);
        stat.ValueText = Layout.Label(stat.gameObject, "StatValue", string.Empty);
        return stat.gameObject;
    }

    static GameObject QuestItem()
    {
        UIQuestItem quest = Layout.Child<UIQuestItem>(null, "UIQuestItem");
        quest.Title = Layout.Label(quest.gameObject, "QuestTitle", string.Empty);
        quest.TimeStampText = Layout.Label(quest.gameObject, "QuestTimeLeft", string.Empty);
        quest.ProgressText = Layout.Label(quest.gameObject, "QuestProgress", string.Empty);
        quest.QuestButton = Layout.Child<Button>(quest.gameObject, "QuestButton");
        // The quest button's caption is a Text on the button object itself, kept as ButtonText.
        quest.ButtonText = quest.QuestButton.gameObject.AddComponent<Text>();
        quest.RewardsContainer = Layout.Child(quest.gameObject, "QuestReward");
        return quest.gameObject;
    }

    static GameObject QuestNotification()
    {
        UIQuestNotification notification = Layout.Child<UIQuestNotification>(null, "UIQuestNotification");
        // The notification behaviour sits on the same object as UIQuestNotification.
        notification.gameObject.AddComponent<UINotification>();
        notification.questTitle = Layout.Label(notification.gameObject, "QuestCompleteTitle", string.Empty);
        notification.rewardContainer = Layout.Child(notification.gameObject, "QuestCompleteReward");
        return notification.gameObject;
    }

    static GameObject CloudSaveLoader()
    {
        UIGoogleCloudSaveLoader loader = Layout.Child<UIGoogleCloudSaveLoader>(null, "UIGoogleCloudSaveLoader");
        loader.SaveContainer = Layout.Child(loader.gameObject, "SaveContainer");
        loader.noFoundText = Layout.Label(loader.gameObject, "NoSavesText", "No saves found");
        Layout.Button(loader.gameObject, "NewSaveButton", "New Save", loader.CreateNewSave);
        Layout.Button(loader.gameObject, "RefreshSavesButton", "Refresh", loader.RefreshSaves);
        Layout.Button(loader.gameObject, "CloudSavesCloseButton", "Close", loader.CloseMenu);
        return loader.gameObject;
    }

    static GameObject CloudSaveItem()
    {
        UIGoogleCloudSaveItem save = Layout.Child<UIGoogleCloudSaveItem>(null, "UIGoogleCloudSaveItem");
        save.PlayTimeText = Layout.Label(save.gameObject, "PlayTime", string.Empty);
        save.DetailsContainer = Layout.Child(save.gameObject, "DetailsContainer");
        // Each save entry's three buttons act on that entry's own UIGoogleCloudSaveItem.
        Layout.Button(save.gameObject, "LoadSaveButton", "Load", save.LoadSave);
        Layout.Button(save.gameObject, "DeleteSaveButton", "Delete", save.DeleteSave);
        Layout.Button(save.gameObject, "OverwriteSaveButton", "Overwrite", save.OverwriteSave);
        return save.gameObject;
    }

    static GameObject LevelUpMenu()
    {
        LevelUpMenu menu = Layout.Child<LevelUpMenu>(null, "LevelUpMenu");
        menu.LevelText = Layout.Label(menu.gameObject, "NewLevel", string.Empty);
        menu.UnlocksParentObject = Layout.Child(menu.gameObject, "Unlocks");
        // The close button calls CloseUIObject on a GeneralHelperMethods component that is added
        // to the menu's own root here.
        Layout.Button(menu.gameObject, "LevelUpCloseButton", "Close", menu.gameObject.AddComponent<GeneralHelperMethods>().CloseUIObject);
        return menu.gameObject;
    }

    static GameObject LevelUpNotification()
    {
        LevelUpNotification notification = Layout.Child<LevelUpNotification>(null, "LevelUpNotification");
        // Like the quest notification, this one also carries a UINotification on its root.
        notification.gameObject.AddComponent<UINotification>();
        notification.LevelText = Layout.Label(notification.gameObject, "NewLevel", string.Empty);
        notification.UnlocksContainer = Layout.Child(notification.gameObject, "Unlocks");
        return notification.gameObject;
    }
}
