/*
 * Holds a user's id, name and access level, and offers static calls that post form fields to a web
 * service and map its plain-text replies to results. Every call uses a new WebClient, sends a form
 * POST, decodes the reply as UTF-8 and compares it with fixed strings. Any other wording therefore
 * falls through to an error result or a parse exception. Network errors are not caught and reach
 * the caller.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;


namespace MiteRix.SQL
{
  public class LanvonexUser
    {
        public int id;
        public string username;
        public int acceslevel;

        public LanvonexUser(int id, string username, int acceslevel)
        {
            this.id = id;
            this.username = username;
            this.acceslevel = acceslevel;
        }

        public static ELoginResult loginPHP(string username, string password){
            using (var wb = new WebClient())
            {
            var data = new NameValueCollection();
            data["username"] = username;
            data["password"] = password;

            var response = wb.UploadValues("http://service.example/open/PHP/login/login.php", data);
            string responseInString = Encoding.UTF8.GetString(response);
            Console.WriteLine("RES: " + responseInString);
                // Matching is exact and case-sensitive; any other reply, including an empty one,
                // maps to ELoginResult.error.
                if (responseInString == "Login-Success")
                {
                    return ELoginResult.succes;
                }
                else if (responseInString == "Username or Password is Incorrect" || responseInString == "Username or Password is Incorrect...")
                {
                    return ELoginResult.usernameorpasswordincorrect;
                }
                else
                {
                    return ELoginResult.error;
                }
            }


        }

        /// <summary>
        /// Posts the same two form fields as loginPHP, but to the registration endpoint.
        /// </summary>
        public static ERegisterResult registerPHP(string username, string password)
        {
            using (var wb = new WebClient())
            {
                var data = new NameValueCollection();
                data["username"] = username;
                data["password"] = password;

                var response = wb.UploadValues("http://service.example/open/PHP/login/register.php", data);
                string responseInString = Encoding.UTF8.GetString(response);
                Console.WriteLine("RES: " + responseInString);
                // Replies other than the two recognised strings map to ERegisterResult.error.
                if (responseInString == "username is taken")
                {
                    return ERegisterResult.taken;
                }else if(responseInString == "User Created")
                {
                    return ERegisterResult.succes;
                }
                else
                {
                    return ERegisterResult.error;
                }
            }

        }

        public static int getIDofUser(string username)
        {
            using (var wb = new WebClient())
            {
                var data = new NameValueCollection();
                data["username"] = username;

                var response = wb.UploadValues("http://service.example/open/PHP/user/getidofuser.php", data);
                string responseInString = Encoding.UTF8.GetString(response);
                Console.WriteLine(responseInString);
                if (responseInString == "error")
                {
                    return -1;
                }
                else
                {
                    // Convert.ToInt32 accepts surrounding whitespace, so a reply of "42\n" yields
                    // 42, while any other non-numeric text throws FormatException.
                    return Convert.ToInt32(responseInString);
                }
            }
        }

        public static int getAccesOfUser(string username)
        {
            using (var wb = new WebClient())
            {
                var data = new NameValueCollection();
                data["username"] = username;

                var response = wb.UploadValues("http://service.example/open/PHP/user/getaccesofuser.php", data);
                string responseInString = Encoding.UTF8.GetString(response);

                if (responseInString == "error")
                {
                    return -1;
                }
                else
                {
                    // As with the id lookup, "error" maps to -1 and any other text must parse as
                    // an integer.
                    return Convert.ToInt32(responseInString);
                }
            }
        }

        public static LanvonexUser getUserByID(int _id)
        {
            using (var wb = new WebClient())
            {
                var data = new NameValueCollection();
                data["id"] = _id.ToString();

                var response = wb.UploadValues("http://service.example/open/PHP/user/getuserbyid.php", data);
                string responseInString = Encoding.UTF8.GetString(response);

                // A reply of "error" yields null rather than a user.
                if (responseInString == "error")
                {
                    return null;
                }
                else
                {
                    // The reply is expected as "id,username,accesslevel"; e.g. "7,player,2" gives
                    // id 7, username player and level 2, while fewer than three fields throws
                    // IndexOutOfRangeException.
                    var split = responseInString.Split(',');
                    return new LanvonexUser(Convert.ToInt32(split[0]),split[1], Convert.ToInt32(split[2]));
                }
            }
        }



        public override string ToString()
        {
            // Formats as e.g. "ID:7, Username:player, Acceslevel:2".
            return string.Format("ID:{0}, Username:{1}, Acceslevel:{2}", id, username, acceslevel);
        }
    }
}
