/*
 * Keeps one profile slot in sync with a Google Play Games saved game named "Profile" plus the slot
 * index. Init opens it asynchronously, keeps the metadata on success, then reads the bytes and
 * unpacks them into cloudProfile, notifying gpgsManager's OnCloudProfileStatusChanged.
 * cloudProfile stays null until that read completes. SaveProfile packs the slot's local profile,
 * commits it, then reopens and rereads. LoadProfile only reports whether the cloud data unpacks.
 */
using System;
using UnityEngine;
using Core;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

public class GPCloudProfile
{
    protected bool userSignedIn;
    protected string profileName;
    protected int profileIndex;
    protected ISavedGameMetadata currentGame;

    protected Profile cloudProfile;

    public GPCloudProfile()
    {

    }

    public Profile GetCloudProfile()
    {
        return cloudProfile;
    }

    /// <summary>
    /// Returns false only when the saved-game client is unavailable; true means the open was
    /// requested, not that it succeeded.
    /// </summary>
    public bool Init(int profileIndex)
    {
        if (PlayGamesPlatform.Instance.SavedGame == null)
        {
            return false;
        }

        userSignedIn = true;
        profileName = "Profile" + profileIndex;
        this.profileIndex = profileIndex;
        OpenAndLoadFromCloud();

        return true;
    }

    void OpenAndLoadFromCloud()
    {
        Action<byte[]> readBinaryCallback = (profileData) => {
            // Empty or missing data clears cloudProfile and returns before the listener is
            // notified.
            if (profileData == null || profileData.Length == 0)
            {
                Debug.LogError("CLOUD: empty profile: " + profileIndex);
                cloudProfile = null;
                return;
            }

            cloudProfile = ProfileManager.Unpack(profileData, profileIndex);

            if (cloudProfile == null)
            {
                Debug.LogError("CLOUD: error unpacking profile: " + profileIndex);
            }

            // Also reached when unpacking failed, so the listener must accept a null cloud
            // profile, as GameManager.onCloudProfileStatusChanged does.
            if (GameManager.S.gpgsManager.OnCloudProfileStatusChanged != null)
            {
                GameManager.S.gpgsManager.OnCloudProfileStatusChanged(profileIndex);
            }
        };

        Action<SavedGameRequestStatus, ISavedGameMetadata> cloudOpenCallback = (status, game) => {
            Debug.Log(string.Format("CLOUD: open profile: '{0}' result: {1} data: {2}", profileName, status.ToString(), game != null ? game.ToString() : "null"));
            // On failure currentGame keeps its earlier value and the read still runs; with no
            // earlier game, ReadFromCloud reports null.
            if (status == SavedGameRequestStatus.Success)
            {
                currentGame = game;
            }

            ReadFromCloud(readBinaryCallback);
        };

        OpenFromCloud(profileName, cloudOpenCallback);
    }

    public bool IsConnectedToCloud()
    {
        // True only after Init succeeded and an open completed successfully.
        return userSignedIn && currentGame != null;
    }

    public bool IsCloudSaveExist()
    {
        return IsConnectedToCloud() && currentGame.IsOpen && cloudProfile != null;
    }

    void OpenFromCloud(string filename, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        if (userSignedIn)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // On conflict the original version is kept, and data may come from the local cache.
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseOriginal, callback);
        }
    }

    void WriteToCloud(byte[] profileData, Action<bool> resultCallback)
    {
        // Without an open game the write fails at once and nothing is reopened.
        if (currentGame == null)
        {
            resultCallback(false);
            return;
        }

        Action<SavedGameRequestStatus, ISavedGameMetadata> writeCallback
          = (SavedGameRequestStatus status, ISavedGameMetadata game) =>
          {
              Debug.Log(string.Format("CLOUD: write profile: '{0}' result: {1}", profileName, status.ToString()));
              // The result is reported before the reload, so callers see success before
              // cloudProfile is refreshed.
              resultCallback(status == SavedGameRequestStatus.Success);
              // A commit closes the game, so it is opened and read again once the commit is done.
              OpenAndLoadFromCloud();
          };

        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
          SavedGameMetadataUpdate updatedMetadata = builder
              .WithUpdatedDescription(profileName + " saved at: " + System.DateTime.Now)
              .Build();

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.CommitUpdate(currentGame, updatedMetadata, profileData, writeCallback);
    }

    void ReadFromCloud(Action<byte[]> onReadedProfile)
    {
        // Null tells the callback the read failed, the same as a failed or empty read.
        if(currentGame == null)
        {
            onReadedProfile(null);
            return;
        }

        Action<SavedGameRequestStatus, byte[]> readCallback
          = (SavedGameRequestStatus status, byte[] data) =>
          {
              Debug.Log(string.Format("CLOUD: read profile: '{0}' result: {1} data: {2}", profileName, status.ToString(), data != null ? data.Length.ToString() : "null"));
              if (status == SavedGameRequestStatus.Success && data != null && data.Length > 0)
              {
                  onReadedProfile(data);
              }else
              {
                  onReadedProfile(null);
              }
          };

        PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(currentGame, readCallback);
    }

    public void SaveProfile(Action<bool> resultCallback)
    {
        if (!IsConnectedToCloud())
        {
            resultCallback(false);
            return;
        }

        // The local profile of this slot is what gets uploaded; a null blob from Pack aborts with
        // false.
        Profile currentProfile = GameManager.S.profiles.get(profileIndex);

        var blob = currentProfile.Pack();

        if (blob == null)
        {
            resultCallback(false);
            return;
        }

        WriteToCloud(blob, resultCallback);
    }

    public void LoadProfile(Action<bool> resultCallback)
    {
        Action<byte[]> callback = (profileData) =>
        {
            if (profileData == null)
            {
                resultCallback(false);
                return;
            }

            Debug.Log("CLOUD: Unpacking Profile blob size: " + profileData.Length);
            // The unpacked profile is only checked for null, then discarded; neither cloudProfile
            // nor the local profiles change.
            Profile profile = ProfileManager.Unpack(profileData, profileIndex);

            resultCallback(profile != null);
        };

        ReadFromCloud(callback);
    }
}
