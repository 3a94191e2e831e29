/*
 * Wraps one shared HttpClient for a REST API. Public static methods build a path under hostUrl
 * with BuildUrlString and pass it, with the caller's callback, to private GET, PUT, POST and
 * DELETE helpers on the single _instance. No public method returns a result: each helper is async
 * void and reports through a delegate. On success it parses the JSON with Newtonsoft; on a failed
 * status or an exception it shows an alert through App, and often sends the user home or back to
 * login. A Login overload should run first, because it recreates the client and picks the host,
 * and LoginComplete then adds the auth-token header that later requests carry.
 */
using ObteMex.models;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using ObteMex.models.dashboard;

namespace ObteMex
{
    /// <summary>
    /// All state is static, so every caller shares the client, hostUrl and _instance, and the
    /// instance helpers are reached only through _instance.
    /// </summary>
    class NetworkCom
    {

        /// <summary>
        /// GetData calls this only on success, with the parsed result; DeleteData instead passes
        /// true or false through it, and CallLogin passes the raw response body.
        /// </summary>
        public delegate void NetworkCallBackDelegate<T>(T data);
        /// <summary>
        /// Used only by PostImageData, which reports success or failure with no data.
        /// </summary>
        public delegate void NetworkSucessCallBackDelegate(bool sucess);
        /// <summary>
        /// The flag is false on any failure. The data is then a blank T, the object that was sent,
        /// or, for GetBioAuthTermsAsync, the error or body text.
        /// </summary>
        public delegate void NetworkSucessCallBackDelegate<T>(T data, bool sucess);

        private const string PrireniaIP = "http://203.0.113.10";
        private const string PrireniaOfficeIP = "http://192.168.0.39";
        private const string testUrl = "https://api-test.vendor.example";
        private const string liveUrl = "https://api.vendor.example";


        /// <summary>
        /// Static field initializers run in declaration order. This constructor's InitClient
        /// therefore runs before hostUrl is assigned testUrl below, so until a Login call runs
        /// InitClient again, every URL is built on testUrl.
        /// </summary>
        static NetworkCom _instance = new NetworkCom();
        static HttpClient client;

        /// <summary>
        /// BuildUrlString reads this on every call, so a change made by InitClient applies to all
        /// requests built after it.
        /// </summary>
        static string hostUrl = testUrl;

        /// <summary>
        /// Appended only to the auth request URL, directly after the path and with no separator of
        /// its own.
        /// </summary>
        static string activeDebugString = "?XDEBUG_SESSION_START=13944";

        /// <summary>
        /// The host is read at call time. For example, "notes/4" gives
        /// "&lt;hostUrl&gt;/api/notes/4", and a command that carries its own query keeps it after
        /// the path.
        /// </summary>
        static string BuildUrlString(string command)
        {
            return String.Format("{0}/api/{1}", hostUrl, command);
        }

        public NetworkCom()
        {
            InitClient();
        }

        /// <summary>
        /// Called from the constructor and from each Login overload, but not from ReAuth. A
        /// re-authentication therefore keeps the current client, its auth-token header and its
        /// host.
        /// </summary>
        private static void InitClient()
        {
            client = new HttpClient();
            // This creates a new HttpClient, which drops any default headers such as a previously
            // added auth-token. It also switches every later BuildUrlString call to the API address
            // in the setting OBTEMEX_API_URL, or liveUrl when that is not set.
            hostUrl = Environment.GetEnvironmentVariable("OBTEMEX_API_URL") ?? liveUrl;
        }

        #region Login Authentication 

        /// <summary>
        /// Starts a fresh session from an existing token. The client is replaced before the
        /// request, so the old auth-token header is gone until LoginComplete adds one again.
        /// </summary>
        public static void Login(string token, NetworkCallBackDelegate<string> onLogInCallback, NetworkCallBackDelegate<ExceptionEnvelope> onFailCollback)
        {
            InitClient();

            // Serializes to a JSON object with a single property, for example {"token":"abc"}.
            var data = new { token };
            string objstring = JsonConvert.SerializeObject(data);
            CallLogin(objstring, onLogInCallback, onFailCollback);
        }

        public static void Login(string username, string password,NetworkCallBackDelegate<string> onLogInCallback, NetworkCallBackDelegate<ExceptionEnvelope> onFailCallback)
        {
            // Stored before the request so that ReAuth can send the same name later with only a
            // new password.
            AppDataAndSettings.userName = username;
            InitClient();

            NetworkAuthData data = new NetworkAuthData(username, password);
            string objstring = JsonConvert.SerializeObject(data);

            CallLogin(objstring, onLogInCallback, onFailCallback);
        }

        /// <summary>
        /// Unlike Login, this sends its request on the existing client, with its auth-token header
        /// and host, and uses the name stored by the username-and-password Login.
        /// </summary>
        public static void ReAuth(string password, NetworkCallBackDelegate<string> onLogInCallback, NetworkCallBackDelegate<ExceptionEnvelope> onFailCallback)
        {
            NetworkAuthData data = new NetworkAuthData(AppDataAndSettings.userName, password);
            string objstring = JsonConvert.SerializeObject(data);

            CallLogin(objstring, onLogInCallback, onFailCallback);
        }

        /// <summary>
        /// Shared by all login paths. A success status passes the raw body to onLogInCallback
        /// without parsing it; a failure status or an exception builds an ExceptionEnvelope for
        /// onFailCallback.
        /// </summary>
        private static async void CallLogin(string objstring, NetworkCallBackDelegate<string> onLogInCallback, NetworkCallBackDelegate<ExceptionEnvelope> onFailCallback)
        {
            var oC = new StringContent(objstring);

            string authservicelink = BuildUrlString("auth");

            oC.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            try
            {
                // With hostUrl set, this posts to "<hostUrl>/api/auth" followed by
                // activeDebugString.
                var response = await client.PostAsync(String.Format("{0}{1}", authservicelink, activeDebugString), oC);



                if (response.IsSuccessStatusCode)
                {
                    var content = await response.Content.ReadAsStringAsync();

                    // This callback runs inside the try, so an exception it throws is caught below
                    // and onFailCallback is then called as well.
                    onLogInCallback(content);
                }
                else
                {
                    // A failure status carries no exception, so callers must use simpleMessage,
                    // which holds the server's response body.
                    ExceptionEnvelope ee = new ExceptionEnvelope()
                    {
                        exception = null,
                        simpleMessage = await response.Content.ReadAsStringAsync()
                    };
                    onFailCallback(ee);
                }
            }
            catch (Exception e)
            {
                ExceptionEnvelope ee = new ExceptionEnvelope()
                {
                    exception = e,
                    simpleMessage = e.Message
                };
                onFailCallback(ee);
            }
        }

        /// <summary>
        /// Must be called after the Login request completes. Login replaces the client, so a header
        /// added before that point is lost.
        /// </summary>
        public static void LoginComplete(string token)
        {
            client.DefaultRequestHeaders.Add("auth-token", token);
        }

        #endregion

        #region Adavanced Tools

        /// <summary>
        /// Parse errors are not caught here; they reach the SafeDeserialize wrappers, which turn
        /// them into alerts.
        /// </summary>
        private static T Deserialize<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data);
        }

        /// <summary>
        /// Being async void, this returns to its caller at its first await. Callers therefore go
        /// on, for example to call their callback, before the 401 path reaches ReturnToLogin.
        /// </summary>
        private static async void ParseResponseCode(string failLocation, HttpStatusCode code, string reason)
        {
            switch (code)
            {
                case (HttpStatusCode.Unauthorized):
                    // The alert is awaited, so the user is sent to login only after it is
                    // dismissed.
                    await App.DisplayErrorAlert_Tasked("Unauthorized", String.Format("Please login again. reason:{0}", reason));
                    App.ReturnToLogin();
                    break;
                case (HttpStatusCode.Forbidden):
                    // Unlike the default case, this neither hides the loading screen nor
                    // navigates, so the current page stays open.
                    App.DisplayErrorAlert("Action Forbidden", String.Format("You don't have the permissions to perform this action. reason:{0}", reason));
                    break;
                default:
                    // The reason text is not shown here. For example, a 404 from GetData reads
                    // "GetData Fail - StatusCode : NotFound", because the enum name is printed.
                    App.DisplayErrorAlert("Network Error", String.Format("{0} - StatusCode : {1}", failLocation, code.ToString()));
                    App.HideLoadingScreen();
                    App.ReturnHome();
                    break;
            }
        }

        /// <summary>
        /// A request that throws, as it does without a network or when the connection drops, is
        /// handled like a failed status: the error shows, the loading screen hides and the user is
        /// sent home.
        /// </summary>
        private static void ParseException(string failLocation, Exception e)
        {
            App.DisplayErrorAlert("Network Error", String.Format("{0} - {1}", failLocation, e.Message));
            App.HideLoadingScreen();
            App.ReturnHome();
        }

        /// <summary>
        /// Used by the GetData overload whose callback takes data only, so a bad body leads to an
        /// alert and home navigation, and the callback is never called.
        /// </summary>
        private static void SafeDeserialize<T>(NetworkCallBackDelegate<T> CallBack, string content)
        {
            try
            {
                // The callback runs inside the try. An exception it throws also lands in the catch
                // and shows the same data alert.
                CallBack(Deserialize<T>(content));
            }
            catch (Exception e)
            {
                App.DisplayErrorAlert("Network Data Error", "There was a problem reading the data from RenmeRen. Please try again later.");
                App.ReturnHome();
            }
        }

        /// <summary>
        /// Like SafeDeserialize, but on a parse error the callback still runs, with a blank T and
        /// false, before the alert.
        /// </summary>
        private static void SafeDeserialize_sucess<T>(NetworkSucessCallBackDelegate<T> CallBack, string content)
        {
            try
            {
                CallBack(Deserialize<T>(content), true);
            }
            catch (Exception e)
            {
                // CreateInstance requires T to have a public parameterless constructor or to be a
                // value type; otherwise it throws here, inside the catch. As the callback runs
                // inside the try, one that throws after a true call is called again here with
                // false.
                CallBack(Activator.CreateInstance<T>(), false);
                App.DisplayErrorAlert("Network Data Error", "There was a problem reading the data from RenmeRen. Please try again later.");
                App.ReturnHome();
            }
        }

        /// <summary>
        /// The body is read before the status is checked, so on a failure the server's text reaches
        /// ParseResponseCode as the reason.
        /// </summary>
        private async void GetData<T>(NetworkCallBackDelegate<T> CallBack, string url)
        {
            HttpResponseMessage response;
            string content;
            try
            {
                response = await client.GetAsync(new Uri(url));
                content = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                ParseException("GetData Fail", e);
                return;
            }
            if (response.IsSuccessStatusCode)
                SafeDeserialize(CallBack, content);
            else
                ParseResponseCode("GetData Fail", response.StatusCode, content);
        }

        /// <summary>
        /// Differs from the overload above in that the callback always hears of a failure, with a
        /// blank T and false, before the alert or navigation happens.
        /// </summary>
        private async void GetData<T>(NetworkSucessCallBackDelegate<T> CallBack, string url)
        {
            HttpResponseMessage response;
            string content;
            try
            {
                response = await client.GetAsync(new Uri(url));
                content = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                CallBack(Activator.CreateInstance<T>(), false);
                ParseException("GetData Fail", e);
                return;
            }
            if (response.IsSuccessStatusCode)
                SafeDeserialize_sucess(CallBack, content);
            else
            {
                CallBack(Activator.CreateInstance<T>(), false);
                ParseResponseCode("GetData Fail", response.StatusCode, content);
            }
        }

        /// <summary>
        /// The response body is read but never parsed. On success the callback gets back the same
        /// object it sent, not a server copy.
        /// </summary>
        private async void PutData<T>(NetworkSucessCallBackDelegate<T> CallBack, string url, T data)
        {
            var oC = new StringContent(JsonConvert.SerializeObject(data));
            oC.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            HttpResponseMessage response;
            string content;
            try
            {
                response = await client.PutAsync(new Uri(url), oC);
                content = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                // Here the alert and home navigation start before the callback is told of the
                // failure; the GET helper does it the other way round.
                ParseException("PutData", e);
                CallBack(data, false);
                return;
            }
            if (response.IsSuccessStatusCode)
                CallBack(data, true);
            else
            {
                ParseResponseCode("PutData", response.StatusCode, content);
                CallBack(data, false);
            }
        }

        /// <summary>
        /// The body may be any object, such as an anonymous type, while T is the type the response
        /// is parsed into on success.
        /// </summary>
        private async void PostData<T>(NetworkSucessCallBackDelegate<T> CallBack, string url, object data)
        {
            var oC = new StringContent(JsonConvert.SerializeObject(data));
            oC.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            HttpResponseMessage response;
            string content;
            try
            {
                response = await client.PostAsync(new Uri(url), oC);
                content = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                ParseException("PostData", e);
                // When the sent object is already a T, it is handed back; otherwise the caller
                // gets a blank T. For example, NewNoteData gets its own note back, while
                // PutNewGallery sends an anonymous object and gets a new GalleryInfo.
                CallBack(data is T ? (T)data : Activator.CreateInstance<T>(), false);
                return;
            }
            if (response.IsSuccessStatusCode)
                SafeDeserialize_sucess(CallBack, content);
            else
            {
                ParseResponseCode("PostData", response.StatusCode, content);
                CallBack(data is T ? (T)data : Activator.CreateInstance<T>(), false);
            }
        }

        /// <summary>
        /// Sends a multipart form rather than JSON. An exception skips ParseException, so the
        /// loading screen stays visible and no navigation happens.
        /// </summary>
        private async void PostImageData(NetworkSucessCallBackDelegate CallBack, string url, ImageUploadObject imageObj)
        {
            try
            {
                var content = new MultipartFormDataContent();

                // The field value is the text form of imageObj.free, as ToString gives it.
                content.Add(new StringContent(imageObj.free.ToString()), "free");
                // The server always receives the same file name; only the bytes change. A null
                // image makes ByteArrayContent throw, which lands in the catch.
                content.Add(new ByteArrayContent(imageObj.image), "file", "fileName.jpg");


                var response = await client.PostAsync(new Uri(url), content);
                var ans = await response.Content.ReadAsStringAsync();
                // The callback runs inside the try, so one that throws after true is called again
                // with false from the catch.
                if (response.IsSuccessStatusCode)
                    CallBack(true);
                else
                {
                    ParseResponseCode("PostImageData", response.StatusCode, ans);
                    CallBack(false);
                }
            }
            catch (Exception e)
            {
                // After an exception an alert is shown, and the caller is told of the failure.
                App.DisplayErrorAlert("Exception", String.Format("{0}\n{1}", e.GetType(), e.Message));
                CallBack(false);
            }
        }

        /// <summary>
        /// Only the status matters here. The body is read just so it can be passed as the reason
        /// when the request fails.
        /// </summary>
        private async void DeleteData(NetworkCallBackDelegate<bool> CallBack, string url)
        {
            HttpResponseMessage response;
            string content;
            try
            {
                response = await client.DeleteAsync(new Uri(url));
                content = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                ParseException("DeleteData", e);
                CallBack(false);
                return;
            }
            if (response.IsSuccessStatusCode)
                CallBack(true);
            else
            {
                ParseResponseCode("DeleteData", response.StatusCode, content);
                CallBack(false);
            }
        }

        #endregion

        #region NotificationsPage

        /// <summary>
        /// With the defaults, this requests "notifications?page=0&amp;pageSize=25&amp;type=", with
        /// an empty type value.
        /// </summary>
        public static void GetNotifications(NetworkCallBackDelegate<NotificationDataCollection> callBack, int page = 0, int pageSize = 25, string type = "")
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("notifications?page={0}&pageSize={1}&type={2}", page, pageSize, type)));

        }

        public static void GetNotification(NetworkCallBackDelegate<NotificationData> callBack, int id)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("notifications/{0}", id)));
        }

        /// <summary>
        /// The id in the path comes from the object itself, so data.id must be set to match the
        /// record being changed.
        /// </summary>
        public static void UpdateNotification(NetworkSucessCallBackDelegate<NofiticationInfo> callBack, NofiticationInfo data)
        {
            _instance.PutData(callBack, BuildUrlString(String.Format("notifications/{0}", data.id)), data);
        }

        public static void DeleteNotification(NetworkCallBackDelegate<bool> callBack, NofiticationInfo data)
        {
            _instance.DeleteData(callBack, BuildUrlString(String.Format("notifications/{0}", data.id)));
        }

        public static void GetNotificationHubData(NetworkCallBackDelegate<NotificationHubData> callBack)
        {
            _instance.GetData(callBack, BuildUrlString("notificationsHub"));
        }

        #endregion

        #region Customer Page
        public static void GetCustomerList(NetworkCallBackDelegate<CustomerContactInfoCollection> callBack, int page = 0, string searchParam = "", int pageSize = 25)
        {
            // This endpoint spells the key as "pagesize" in lowercase, while the other lists use
            // "pageSize". The search text is escaped, so '&', '#' or '=' in it stay part of it.
            _instance.GetData(callBack, BuildUrlString(String.Format("customers/?page={0}&pagesize={1}&search={2}", page, pageSize, Uri.EscapeDataString(searchParam))));
        }

        public static void GetCustomerProfile(NetworkCallBackDelegate<CustomerProfile> callBack, int id)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("customers/{0}", id)));
        }

        public static void GetPetProfile(NetworkCallBackDelegate<PetProfile> callBack, int id)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("pets/{0}", id)));
        }

        public static void GetCustomerBookings(NetworkCallBackDelegate<CustomerBookingCollection> callBack, int id)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("customers/{0}/bookings", id)));
        }

        #endregion

        #region GalleryPage

        public static void GetAvilableGalleries(NetworkCallBackDelegate<GalleryInfoCollection> callBack, int customerid)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("customers/{0}/galleries", customerid)));
        }

        public static void GetGallery(NetworkCallBackDelegate<Gallery> callBack, int customerid, int galleryId)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("customers/{0}/galleries/{1}", customerid, galleryId)));
        }

        /// <summary>
        /// Despite its name, this sends a POST, and the JSON body holds only a name property.
        /// </summary>
        public static void PutNewGallery(NetworkSucessCallBackDelegate<GalleryInfo> callBack, int customerid, string galleryName)
        {
            _instance.PostData(callBack, BuildUrlString(String.Format("customers/{0}/galleries", customerid)), new { name = galleryName });
        }

        public static void DeleteGallery(NetworkCallBackDelegate<bool> callBack, int customerid, int galleryId)
        {
            _instance.DeleteData(callBack, BuildUrlString(String.Format("customers/{0}/galleries/{1}", customerid, galleryId)));
        }

        /// <summary>
        /// Posts to the same path that GetGallery reads from.
        /// </summary>
        public static void UploadPhoto(NetworkSucessCallBackDelegate callBack, ImageUploadObject imageObj, int customerid, int galleryId)
        {
            _instance.PostImageData(callBack, BuildUrlString(String.Format("customers/{0}/galleries/{1}", customerid, galleryId)), imageObj);
        }

        #endregion

        #region RequestPage

        /// <summary>
        /// With the default, the query is "requests?status=" with an empty value.
        /// </summary>
        public static void GetRequestList(NetworkCallBackDelegate<RequestDataCollection> callBack, string searchParm = "")
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("requests?status={0}", searchParm)));

        }

        /// <summary>
        /// This uses the GET overload that always calls back, so the caller hears of a failure as a
        /// blank RequestDetails with false.
        /// </summary>
        public static void GetRequestDetail(NetworkSucessCallBackDelegate<RequestDetails> callBack, int id)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("requests/{0}", id)));
        }

        public static void UpdateRequestDetail(NetworkSucessCallBackDelegate<RequestUpdate> callBack, RequestUpdate data)
        {
            _instance.PutData(callBack, BuildUrlString(String.Format("requests/{0}", data.id)), data);
        }

        #endregion

        #region Messaging

        public static void GetMessages(NetworkCallBackDelegate<MessageInfoCollection> callBack, int page = 0, int pageSize = 25)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("messages?page={0}&pageSize={1}", page, pageSize)));

        }

        public static void GetMessage(NetworkSucessCallBackDelegate<MessageData> callBack, int id)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("messages/{0}", id)));
        }

        /// <summary>
        /// This is a PUT of the given object, so on success the callback gets back that same
        /// MessageRead.
        /// </summary>
        public static void ReadMessage(NetworkSucessCallBackDelegate<MessageRead> callBack, MessageRead data)
        {
            _instance.PutData(callBack, BuildUrlString(String.Format("messages/{0}", data.id)), data);
        }

        public static void DeleteMessage(NetworkCallBackDelegate<bool> callBack, int messageid)
        {
            _instance.DeleteData(callBack, BuildUrlString(String.Format("messages/{0}", messageid)));
        }

        /// <summary>
        /// On success, the callback gets the server's response body, parsed as MessageData.
        /// </summary>
        public static void SendMessage(NetworkSucessCallBackDelegate<MessageData> callBack, NewMessageData data)
        {
            _instance.PostData(callBack, BuildUrlString("messages"), data);
        }
        #endregion

        #region NotePad

        public static void GetNoteData(NetworkCallBackDelegate<NoteDataObject> callBack, int id)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("notes/{0}", id)));
        }

        /// <summary>
        /// On failure, PostData hands back this same note, because data and T are both
        /// NoteDataObject.
        /// </summary>
        public static void NewNoteData(NetworkSucessCallBackDelegate<NoteDataObject> callBack, NoteDataObject data)
        {
            _instance.PostData(callBack, BuildUrlString("notes"), data);
        }

        public static void UpdateNoteData(NetworkSucessCallBackDelegate<NoteDataObject> callBack, NoteDataObject data)
        {
            _instance.PutData(callBack, BuildUrlString(String.Format("notes/{0}", data.id)), data);
        }

        /// <summary>
        /// Only data.id is used; the rest of the note is not sent.
        /// </summary>
        public static void DeleteNoteData(NetworkCallBackDelegate<bool> callBack, NoteDataObject data)
        {
            _instance.DeleteData(callBack, BuildUrlString(String.Format("notes/{0}", data.id)));
        }

        #endregion

        #region App Data

        public static void GetHubData(NetworkCallBackDelegate<HubData> callBack)
        {
            _instance.GetData(callBack, BuildUrlString("home"));
        }

        public static void GetUserProfile(NetworkCallBackDelegate<UserProfile> callBack)
        {
            _instance.GetData(callBack, BuildUrlString("me"));
        }

        public static void GetAccountInfo(NetworkCallBackDelegate<AccountInformation> callBack)
        {
            _instance.GetData(callBack, BuildUrlString("account"));
        }

        /// <summary>
        /// The message comes before the callback here, unlike the other methods.
        /// </summary>
        public static void LogAppMessage(AppLogMessage message, NetworkSucessCallBackDelegate<AppLogResponse> callBack)
        {
            _instance.PostData(callBack, BuildUrlString("log"), message);
        }
        #endregion


        #region Dashboard

        public static void GetDashboardData(NetworkCallBackDelegate<BookingDataCollection> callBack, string filter)
        {
            // The filter goes into the type key of the query.
            _instance.GetData(callBack, BuildUrlString(String.Format("dashboard?type={0}", filter)));
        }

        #endregion


        #region Booking

        public static void GetBookingData(NetworkCallBackDelegate<BookingData> callBack, int id)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("bookings/{0}", id)));
        }

        public static void UpdateBooking(NetworkSucessCallBackDelegate<BookingData> callBack, BookingData data)
        {
            _instance.PutData(callBack, BuildUrlString(String.Format("bookings/{0}", data.id)), data);
        }

        /// <summary>
        /// On failure, the caller gets back the same object it sent, because the posted data and T
        /// share a type.
        /// </summary>
        public static void CreateBookingFromGhostData(NetworkSucessCallBackDelegate<GhostBookingConversionData> callBack, GhostBookingConversionData data)
        {
            _instance.PostData(callBack, BuildUrlString("bookings"), data);
        }
        #endregion

        #region RemoteData

        public static async void GetBioAuthTermsAsync(NetworkSucessCallBackDelegate<string> callBack)
        {
            // This is an absolute address, from the setting OBTEMEX_TERMS_URL when it is set, and
            // does not use hostUrl. The raw text goes to the callback whether the request succeeds
            // or fails; a request that throws gives its message.
            HttpResponseMessage response;
            string content;
            try
            {
                // This request goes through the shared client, so it carries the same default
                // headers as every other call.
                response = await client.GetAsync(new Uri(Environment.GetEnvironmentVariable("OBTEMEX_TERMS_URL") ?? "https://www.vendor.example/bioauthtos.txt"));
                content = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                callBack(e.Message, false);
                return;
            }
            if (response.IsSuccessStatusCode)
            {
                callBack(content, true);
            }
            else
            {
                callBack(content, false);
            }
        }

        #endregion

        #region Tasks

        /// <summary>
        /// A call with only a callback binds to this overload, since C# prefers a candidate that
        /// needs no omitted optional arguments, and the request has no query.
        /// </summary>
        public static void GetRenmeRenTasks(NetworkCallBackDelegate<RenmeRenTaskCollection> callBack)
        {
            _instance.GetData(callBack, BuildUrlString("tasks"));
        }

        /// <summary>
        /// This overload is chosen once any further argument is given. With the defaults, it sends
        /// "tasks?page=0&amp;pageSize=25&amp;status=&amp;assignedTo=".
        /// </summary>
        public static void GetRenmeRenTasks(NetworkCallBackDelegate<RenmeRenTaskCollection> callBack, int page = 0, int pageSize = 25, string status = "", string assignedTo = "")
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("tasks?page={0}&pageSize={1}&status={2}&assignedTo={3}", page, pageSize, status, assignedTo)));
        }

        public static void GetRenmeRenTask(NetworkCallBackDelegate<RenmeRenTask> callBack, int id)
        {
            _instance.GetData(callBack, BuildUrlString(String.Format("tasks/{0}", id)));
        }

        public static void NewTaskData(NetworkSucessCallBackDelegate<RenmeRenTask> callBack, RenmeRenTask data)
        {
            _instance.PostData(callBack, BuildUrlString("tasks"), data);
        }

        public static void UpdateTaskData(NetworkSucessCallBackDelegate<RenmeRenTask> callBack, RenmeRenTask data)
        {
            _instance.PutData(callBack, BuildUrlString(String.Format("tasks/{0}", data.id)), data);
        }

        public static void DeleteTaskData(NetworkCallBackDelegate<bool> callBack, int taskId)
        {
            _instance.DeleteData(callBack, BuildUrlString(String.Format("tasks/{0}", taskId)));
        }

        #endregion

    }

    /// <summary>
    /// Newtonsoft serializes both public fields under their own names, so the auth body reads
    /// {"userName":...,"password":...}.
    /// </summary>
    public class NetworkAuthData
    {
        public string userName;
        public string password;
        public NetworkAuthData(string username, string pass)
        {
            userName = username;
            password = pass;
        }
    }
}
