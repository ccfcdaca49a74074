/*
 * Holds the signed-in account and access token as static state, restoring both from StorageHelper
 * when the class is first used. Login and Register show the waiting panel, store any returned auth
 * and push its token into both APIHelper classes; a missing or empty token drops back to no
 * access. GetUserInfo refreshes and persists the account, Workspace resolves the current workspace
 * from it, and GetLinkWithAuth wraps web URLs in a signed, encrypted redirect through the
 * configured auth link.
 */
using Lanvafen.MelvoVio.Models;
using Lanvafen.HouseBox;
using Lanvafen.HouseBox.Models;
using System;
using System.Security.Cryptography;
using UnityEngine;
using Account = Lanvafen.HouseBox.Models.Account;
using User = Lanvafen.HouseBox.Models.User;

public class UserHelper
{
    /// <summary>
    /// Runs before the first member access, so User and the tokens start from what a previous
    /// session saved.
    /// </summary>
    static UserHelper()
    {
        AuthInfo auth = StorageHelper.Read<AuthInfo>("auth");
        User = StorageHelper.Read<Account>("account");
        UpdateAuth(auth);
    }

    public static Account User
    {
        get;
        private set;
    }

    public static string OpenId
    {
        get;
        private set;
    }

    public static AccessLevel AuthLevel
    {
        get;
        private set;
    }

    #region Authorized

    /// <summary>
    /// Tokens are set here: a null auth or an empty token clears both helpers and resets OpenId and
    /// AuthLevel; otherwise access becomes General.
    /// </summary>
    static void UpdateAuth(AuthInfo auth)
    {
        if (auth == null)
        {
            CancelAuth();
            return;
        }
        Lanvafen.MelvoVio.APIHelper.AccessToken = auth.Token;
        Lanvafen.HouseBox.APIHelper.AccessToken = auth.Token;
        if (!string.IsNullOrEmpty(auth.Token))
        {
            OpenId = auth.OpenId;
            AuthLevel = AccessLevel.General;
        }
        else
        {
            CancelAuth();
        }
    }
    static void CancelAuth()
    {
        Lanvafen.MelvoVio.APIHelper.AccessToken = null;
        Lanvafen.HouseBox.APIHelper.AccessToken = null;
        OpenId = string.Empty;
        AuthLevel = AccessLevel.None;
    }

    #endregion

    public static void Login(string phone, string password, string authcode, Action<HTTPStatus> success)
    {
        Lanvafen.MelvoVio.APIHelper.DoWaiting();
        Action<AuthInfo, HTTPStatus> cb = (AuthInfo result, HTTPStatus status) =>
        {
            // A null result is not saved, but UpdateAuth still clears the in-memory login; a
            // previously stored auth stays on disk until Logout.
            if (result != null)
            {
                StorageHelper.Save(result, "auth");
            }
            UpdateAuth(result);
            success(status);
        };
        Lanvafen.MelvoVio.APIHelper.Login(phone, password, authcode, cb);
    }

    public static void Register(string realname, string phone, string password, string authcode, Action<HTTPStatus> success)
    {
        Lanvafen.MelvoVio.APIHelper.DoWaiting();
        Lanvafen.MelvoVio.APIHelper.Register(realname, phone, password, authcode, (AuthInfo result, HTTPStatus status) =>
        {
            if (result != null)
            {
                StorageHelper.Save(result, "auth");
            }
            UpdateAuth(result);
            success(status);
        });
    }

    /// <summary>
    /// Clears the tokens and deletes the stored auth and account; the in-memory User is left as it
    /// was.
    /// </summary>
    public static void Logout()
    {
        UpdateAuth(null);
        StorageHelper.Delete("auth");
        StorageHelper.Delete("account");
    }

    public static void GetUserInfo(Action<HTTPStatus> success)
    {
        User = StorageHelper.Read<Account>("account");
        // A stored account with neither phone nor email is replaced by one with empty strings
        // before the server reply arrives.
        if (string.IsNullOrEmpty(User.Phone) && string.IsNullOrEmpty(User.Email))
        {
            User = new Account()
            {
                Name = string.Empty,
                Phone = string.Empty,
                Avatar = string.Empty,
                Email = string.Empty
            };
        }

        Lanvafen.HouseBox.APIHelper.GetUserAccount((Lanvafen.HouseBox.Models.Account result, HTTPStatus status) =>
        {
            if (result != null)
            {
                User = result;
                StorageHelper.Save(User, "account");
                GuideTipsBoxManager.UplateGuideTipsViewDic();
            }

            // The caller gets the status whether or not an account came back; on failure User
            // keeps the stored or empty account.
            success(status);

        });

    }

    public static Workspace Workspace
    {
        get
        {
            // Looked up from User on every access, so it follows any change to WorkspaceId or to
            // the workspace list.
            return User.Workspaces.Find((Workspace m) => m.Id == User.WorkspaceId);
        }
    }

    public static void SwitchWorkspace(Action action = null)
    {
        // Only a success whose workspace Id is already in the list replaces that entry and
        // triggers the callback and the guide refresh; any other reply is dropped.
        Lanvafen.HouseBox.APIHelper.SwitchWorkspace(User.WorkspaceId, (Workspace workSpace, HTTPStatus httpStatus) => {
            if (httpStatus == HTTPStatus.Success)
            {
                int index = User.Workspaces.FindIndex(x => x.Id == workSpace.Id);
                if (index >= 0)
                {
                    User.Workspaces[index] = workSpace;
                    action?.Invoke();
                    GuideTipsBoxManager.UplateGuideTipsViewDic();
                }
            }
        });
    }

    /// <summary>
    /// 购买的URL
    /// </summary>
    /// <returns></returns>
    public static string PurchaseLink
    {
        get
        {
            return GetLinkWithAuth(WebConfigHelper.Config.PurchaseLink, Workspace.Id);
        }
    }

    /// <summary>
    /// 充值的URL
    /// </summary>
    /// <returns></returns>
    public static string RechargeLink
    {
        get
        {
            return GetLinkWithAuth(WebConfigHelper.Config.RechargeLink, Workspace.Id);
        }
    }
    
    /// <summary>
    /// 管理企业的URL
    /// </summary>
    /// <returns></returns>
    public static string EnterpriseLink(string spaceId)
    {
        return GetLinkWithAuth(WebConfigHelper.Config.EnterpriseLink, spaceId);
    }
    
    /// <summary>
    /// 管理用户的URL
    /// </summary>
    /// <returns></returns>
    public static string UserLink(string spaceId)
    {
        return GetLinkWithAuth(WebConfigHelper.Config.UserLink, spaceId);
    }

    public static string GetLinkWithAuth(string link)
    {
        return GetLinkWithAuth(link, Workspace.Id);
    }

    public static string GetLinkWithAuth(string url, string spaceid)
    {
        string token = Lanvafen.MelvoVio.APIHelper.AccessToken;
        // A signed-out user or an unset auth endpoint gets the plain URL.
        if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(WebConfigHelper.Config.AuthLink))
        {
            return url;
        }
        string deviceid = ConfigHelper.DeviceId;
        string timestamp = DateTime.Now.ToString("yyyyMMddHHmmss");
        byte[] nonceBytes = new byte[4];
        using (var rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(nonceBytes);
        }
        // Four random bytes as a non-negative integer: the mask clears the sign bit, so bytes
        // reading as -5 give 0x7FFFFFFB = 2147483643.
        string noncetsr = (BitConverter.ToInt32(nonceBytes, 0) & 0x7FFFFFFF).ToString();
        // The token is part of the signed text but not of the sent text; only the device id,
        // nonce, timestamp and signature are sent.
        string signature = HTTPRequest.MakeSign(string.Format("deviceid={0}&noncestr={1}&timestamp={2}&token={3}", deviceid, noncetsr, timestamp, token));
        string auth = string.Format("deviceid={0}&noncestr={1}&timestamp={2}&sign={3}", deviceid, noncetsr, timestamp, signature);
        // The auth string is encrypted with the storage key and URL-escaped as clientuin; the
        // space id and target URL are appended as they are.
        return WebConfigHelper.Config.AuthLink + "?clientuin=" + WWW.EscapeURL(XXTEA.NetEncrypt(auth, StorageHelper.Key)) + "&spaceid=" + spaceid + "&target=" + url;
    }

}
