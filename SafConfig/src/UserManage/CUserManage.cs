using LocalTool.Tools;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace SafConfig.UserManage
{
    public class CUserManage
    {
        public enum USER_RESULT
        {
            eNoError,
            eUserNameIsNull,
            eAddUser_UserNameIsIllegal,
            eAddUser_PasswordIsNull,
            eRepasswordIsNull,
            eNewUserPasswordNotMatch,
            ePasswordOutOfRange,
            eLogin_WrongPassword,
            eLogin_PasswordIsNull,
            eLogin_UserSelectedIsNull,
            eUserNameAlreadyExist,
            eUserNameNotExist,
            eUserFileNotExist
        }
        public const ushort PASSWORD_Factory = 0x5555;
        public const ushort PASSWORD_RD = 0xAAAA;
        public const ushort PASSWORD_Default = 8901;    //默认密码

        public const ushort COMM_PASSWORD_Super = 0xAAAA;
        public const ushort Display_PASSWORD_Super = 8901;
        /// <summary>
        /// Wrapper object, so the JSON holds a named m_listCUser array; this is the object that is
        /// serialized, and it is replaced as a whole on load.
        /// </summary>
        public class CUserCollection
        {
            public ObservableCollection<CUser> m_listCUser = new ObservableCollection<CUser>();
        }
        string STR_LocalUserPath = System.Windows.Forms.Application.StartupPath + @"\Json\userManage.json";
        /// <summary>
        /// Set only through SetCurrentUser, which LogIn calls after a password match.
        /// </summary>
        public CUser m_cUserCurrent = null;
        public CUserCollection m_cUserCollection = new CUserCollection();


        /// <summary>
        /// Returns an empty string for eNoError. TryFindResource returns null rather than throwing
        /// when a key is missing.
        /// </summary>
        public string GetResultString(USER_RESULT res)
        {
            string strResult = "";
            switch (res)
            {
                case USER_RESULT.eUserNameIsNull:
                    strResult = Application.Current.TryFindResource("EnterUser") as string;
                    break;
                case USER_RESULT.eAddUser_UserNameIsIllegal:
                    strResult = Application.Current.TryFindResource("IllegalUserName") as string;
                    break;
                case USER_RESULT.eAddUser_PasswordIsNull:
                    strResult = Application.Current.TryFindResource("EnterPass") as string;
                    break;
                case USER_RESULT.eRepasswordIsNull:
                    strResult = Application.Current.TryFindResource("EnterRetype") as string;
                    break;
                case USER_RESULT.eNewUserPasswordNotMatch:
                    strResult = Application.Current.TryFindResource("errNotMatch") as string;
                    break;
                case USER_RESULT.ePasswordOutOfRange:
                    strResult = Application.Current.TryFindResource("errOutRange") as string;
                    break;
                case USER_RESULT.eLogin_WrongPassword:
                    strResult = Application.Current.TryFindResource("WrongPassWord") as string;
                    break;
                case USER_RESULT.eLogin_PasswordIsNull:
                    strResult = Application.Current.TryFindResource("EnterPass") as string;
                    break;
                case USER_RESULT.eLogin_UserSelectedIsNull:
                    strResult = Application.Current.TryFindResource("SelectUser") as string;
                    break;
                case USER_RESULT.eUserNameAlreadyExist:
                    strResult = Application.Current.TryFindResource("errAlreadyExist") as string;
                    break;
                case USER_RESULT.eUserNameNotExist:
                    strResult = Application.Current.TryFindResource("errNotExist") as string;
                    break;
                case USER_RESULT.eUserFileNotExist:
                    strResult = Application.Current.TryFindResource("") as string;
                    break;
                case USER_RESULT.eNoError:
                default:
                    break;

            }
            return strResult;
        }

        public void Init()
        {
            // ReadLocalUserFile replaces m_cUserCollection with a new object, so this Clear
            // matters only when the file cannot be read and the list is seeded again.
            m_cUserCollection.m_listCUser.Clear();
            if(ReadLocalUserFile())
            {
                return;
            }
            // The seeded accounts exist only in memory until a later login, add or delete writes
            // the file. Each has its own authority level, and none can be removed.
            CUser cDefault = new CUser();
            cDefault.m_StrUserName = "Default";
            cDefault.m_Password = PASSWORD_Default;
            cDefault.m_bCanBeRemoved = false;
            cDefault.m_eAuthority = CUser.ENUM_Authority.eDefault;
            cDefault.m_CommPassword = PASSWORD_Default;

            m_cUserCollection.m_listCUser.Add(cDefault);

            CUser cFactory = new  CUser();
            cFactory.m_StrUserName = "Factory";
            cFactory.m_Password = PASSWORD_Factory;
            cFactory.m_bCanBeRemoved = false;
            cFactory.m_eAuthority = CUser.ENUM_Authority.eFactory;
            cFactory.m_CommPassword = PASSWORD_Default;

            m_cUserCollection.m_listCUser.Add(cFactory);

            CUser cRD = new CUser();
            cRD.m_StrUserName = "R&D";
            cRD.m_Password = PASSWORD_RD;
            cRD.m_bCanBeRemoved = false;
            cRD.m_eAuthority = CUser.ENUM_Authority.eR_D;
            cRD.m_CommPassword = PASSWORD_Default;
            m_cUserCollection.m_listCUser.Add(cRD);


            CUser cAdmin = new CUser();
            cAdmin.m_StrUserName = "Admin";
            cAdmin.m_Password = 2022;
            cAdmin.m_bCanBeRemoved = false;
            cAdmin.m_eAuthority = CUser.ENUM_Authority.eAdmin;
            cAdmin.m_CommPassword = PASSWORD_Default;

            m_cUserCollection.m_listCUser.Add(cAdmin);

        }

        /// <summary>
        /// Checks run in this order: no user selected, empty password, numeric parse. Input such as
        /// "abc" or "70000" makes Convert.ToUInt16 throw and is reported as a wrong password.
        /// </summary>
        public USER_RESULT LogIn(CUser cUser, string strPassword)
        {
            if(null == cUser)
            {
                return USER_RESULT.eLogin_UserSelectedIsNull;
            }
            ushort password = PASSWORD_Default;
            try
            {
                if(!string.IsNullOrEmpty(strPassword))
                {
                    password = Convert.ToUInt16(strPassword);
                }
                else
                {
                    return USER_RESULT.eLogin_PasswordIsNull;
                }
            }
            catch (Exception ex)
            {
                return USER_RESULT.eLogin_WrongPassword;
            }
            // A successful login moves the user to the top and rewrites the file, so the saved
            // order starts with the user who logged in last.
            if (password == cUser.m_Password)
            {
                SetCurrentUser(cUser);
                WriteLocalUserFile();
            }
            else
            {
                return USER_RESULT.eLogin_WrongPassword;
            }
            return USER_RESULT.eNoError;
        }

        /// <summary>
        /// Remove followed by Insert(0) keeps the user in the list only once; a user not yet in the
        /// list is simply added at the front.
        /// </summary>
        public void SetCurrentUser(CUser cUser)
        {
            m_cUserCollection.m_listCUser.Remove(cUser);
            m_cUserCollection.m_listCUser.Insert(0,cUser);
            m_cUserCurrent = cUser;
        }

        /// <summary>
        /// Name rules: not empty, ASCII letters and digits only, 3 to 10 characters. Password
        /// rules: both boxes filled, identical text, digits only, and a value from 0 to 9999.
        /// "12345" parses but is over 9999, and "99999" overflows UInt16; both give
        /// ePasswordOutOfRange. The first rule that fails decides the result.
        /// </summary>
        public USER_RESULT AddUser(string strUserName, string strPassword, string strRePassword)
        {
            if (string.IsNullOrEmpty(strUserName))
            {
                return USER_RESULT.eUserNameIsNull;
            }
            if(!System.Text.RegularExpressions.Regex.IsMatch(strUserName, @"^[0-9a-zA-Z]+$"))
            {
                return USER_RESULT.eAddUser_UserNameIsIllegal;
            }
            if(strUserName.Length < 3 || strUserName.Length > 10)
            {
                return USER_RESULT.eAddUser_UserNameIsIllegal;
            }

            if (string.IsNullOrEmpty(strPassword))
            {
                return USER_RESULT.eAddUser_PasswordIsNull;
            }

            if (string.IsNullOrEmpty(strRePassword))
            {
                return USER_RESULT.eRepasswordIsNull;
            }

            if (!strPassword.Equals(strRePassword))
            {
                return USER_RESULT.eNewUserPasswordNotMatch;
            }

            // Checking here, before parsing, means signs, spaces and letters are reported as out
            // of range and never reach Convert.
            if (!System.Text.RegularExpressions.Regex.IsMatch(strPassword, @"^[0-9]+$"))
            {
                return USER_RESULT.ePasswordOutOfRange;
            }
            ushort newuserpassword = 0;
            try
            {
                newuserpassword = Convert.ToUInt16(strPassword);
            }
            catch (Exception ex)
            {
                return USER_RESULT.ePasswordOutOfRange;
            }

            if (newuserpassword < 0 || newuserpassword > 9999)
            {
                return USER_RESULT.ePasswordOutOfRange;
            }
            // Names are compared with ==, so "admin" and "Admin" count as different names.
            foreach (var item in m_cUserCollection.m_listCUser)
            {
                if(item.m_StrUserName == strUserName)
                {
                    return USER_RESULT.eUserNameAlreadyExist;
                }
            }
            // Added accounts are removable, get eUserDefine authority and show a delete button in the
            // list; the comm password is set to the login password.
            CUser cNewUser = new CUser();
            cNewUser.m_StrUserName = strUserName;
            cNewUser.m_Password = newuserpassword;
            cNewUser.m_bCanBeRemoved = true;
            cNewUser.m_eAuthority = CUser.ENUM_Authority.eUserDefine;
            cNewUser.m_DeleteVisibility = Visibility.Visible;
            cNewUser.m_AddVisibility = Visibility.Collapsed;
            cNewUser.m_CommPassword = newuserpassword;

            // New accounts go first in the list, and the file is rewritten straight away.
            m_cUserCollection.m_listCUser.Insert(0,cNewUser);
            WriteLocalUserFile();
            return USER_RESULT.eNoError;
        }

        /// <summary>
        /// Removes only the first entry whose name matches exactly, then saves. If no name matches,
        /// the file is left untouched and eUserNameNotExist is returned.
        /// </summary>
        public USER_RESULT DeleteUser(string strUserName)
        {
            for (int i = 0;i < m_cUserCollection.m_listCUser.Count; i++)
            {
                if(m_cUserCollection.m_listCUser[i].m_StrUserName == strUserName)
                {
                    m_cUserCollection.m_listCUser.RemoveAt(i);
                    WriteLocalUserFile();
                    return USER_RESULT.eNoError;
                }
            }
            return USER_RESULT.eUserNameNotExist;
        }

        /// <summary>
        /// Returns false on any FileSystem error, which makes Init seed the built-in accounts.
        /// </summary>
        public bool ReadLocalUserFile()
        {
            FileSystem fileSystem = new FileSystem();
            FileSystem.RES_FileSystem res = fileSystem.ReadFile(STR_LocalUserPath, out byte[] bFile);
            if (res != FileSystem.RES_FileSystem.RES_OK)
            {
                return false;
            }
            AESSystem aESSystem = new AESSystem();
            string strUserInfo = aESSystem.DecryptStringFromBytes_Aes(bFile);

            // Keeps only the text before the first NUL character, so NULs trailing the decrypted
            // JSON do not reach the parser.
            strUserInfo = strUserInfo.Split('\0')[0];

            // Replaces the collection object itself; any code still holding the old
            // CUserCollection or its m_listCUser keeps the previous list.
            m_cUserCollection = JsonConvert.DeserializeObject<CUserCollection>(strUserInfo);
            return true;
        }

        /// <summary>
        /// Serializes the whole collection, including each user's public m_PathList, encrypts it
        /// and overwrites the file. It returns false on every path, and the callers shown ignore
        /// the value.
        /// </summary>
        public bool WriteLocalUserFile()
        {
            FileSystem fileSystem = new FileSystem();
            string strUserInfo = JsonConvert.SerializeObject(m_cUserCollection);
            AESSystem aESSystem = new AESSystem();
            byte[] bFile = aESSystem.EncryptStringToBytes_Aes(strUserInfo);
            fileSystem.WriteFile(STR_LocalUserPath, bFile, bFile.Count());

            return false;
        }
    }
}
