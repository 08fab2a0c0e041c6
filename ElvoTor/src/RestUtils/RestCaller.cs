using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.Locations.Interfaces;


namespace ElvoTor.RestUtils
{
    public class RestCaller
    {
        private HttpClient httpClient;
        private WebRequestHandler clientHandler;
        /// <summary>
        /// This is the timeout in seconds for ordinary calls. The longer value of 180 is used only
        /// when a caller asks for it.
        /// </summary>
        private const int _httpClientDefaultTimeOutInSeconds = 100;
        private const int _httpClientLongerTimeOutInSeconds = 180;
        private static ILocationManager locationManager;

        public RestCaller()
        {
            clientHandler = new WebRequestHandler();

            //Add client certificate
            X509Certificate2 cert = GetClientCertificate();
            // This runs once in the constructor, so the client certificate stays fixed for the
            // lifetime of this instance.
            int certCount = clientHandler.ClientCertificates.Add(cert);

            //Create HTTP client and add handler
            httpClient = new HttpClient(clientHandler);
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        private static string urlBase;

        public static string URLBase
        {
            get { return urlBase; }
            set { urlBase = value; }
        }
        /// <summary>
        /// The service is resolved lazily on first use and cached in a static field shared by all
        /// instances. The lazy assignment is not synchronised.
        /// </summary>
        public static ILocationManager LocationManager => locationManager ?? (locationManager = ServiceLocator.Current.GetService<ILocationManager>());

        
        public async Task<RestResult<TResult>> GetAsync<TResult>(string route, bool protect = true)
        {
            //Initialize HTTP client object with defaults
            httpClient.BaseAddress = new Uri(URLBase);
            httpClient.Timeout = TimeSpan.FromSeconds(_httpClientDefaultTimeOutInSeconds);

            //Set Security protocol
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // ServicePointManager settings are process-wide. Every request from any RestCaller
            // uses whichever callback was set last; discovery sets its callback on its own
            // handler instead. The chain and sslPolicyErrors are ignored; only the thumbprint
            // match decides.
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
            {
                if (!IsControllerCertificateValid(cert))
                {
                    return false;
                }
                return true;
            };

            RestResult<TResult> restResult;

            try
            {
                //Call Get with the given route and parameters
                HttpResponseMessage responseMessage = await httpClient.GetAsync(route);

                //Get response message success value
                bool succeedResponse = IsResponseMessageSucceed(responseMessage);

                //If response was succesfull
                if (succeedResponse)
                {
                    //Parse string response to object
                    TResult jsonResponse = JsonConvert.DeserializeObject<TResult>(await responseMessage.Content.ReadAsStringAsync());

                    //Generate a success rest result
                    restResult = new RestResult<TResult>(HttpStatusCode.OK, jsonResponse);
                }
                else
                {
                    //The error message has to be int
                    int errorMessage = 0;

                    //Try to parse the HTTP response to a string
                    byte[] httpResponseBytes = await responseMessage.Content.ReadAsByteArrayAsync();
                    if (httpResponseBytes.Length > 0)
                    {
                        string httpResponseText = Encoding.UTF8.GetString(httpResponseBytes);
                        //Check if that string is an integer
                        bool successParse = int.TryParse(httpResponseText, out errorMessage);
                    }

                    //Generate a error rest result
                    restResult = new RestResult<TResult>(responseMessage.StatusCode, default(TResult));
                }
            }
            catch (HttpRequestException httpex)
            {
                string exceptionType = httpex.GetType().ToString();
                string msg = httpex.Message;

                // Transport failures, timeouts and JSON parse errors all map to BadRequest.
                // Callers cannot tell them apart from a real 400 reply.
                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }
            catch (Exception e)
            {
                string exceptionType = e.GetType().ToString();
                string msg = e.Message;

                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }

            return restResult;
        }
        
        public async Task<RestResult<TResult>> GetForCheckingControllerSoftwareAsync<TResult>(string route, bool protect = true)
        {
            //Initialize HTTP client object with defaults
            httpClient.BaseAddress = new Uri(URLBase);
            httpClient.Timeout = TimeSpan.FromSeconds(_httpClientDefaultTimeOutInSeconds);

            //Set Security protocol
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
            {
                if (!IsControllerCertificateValid(cert))
                {
                    return false;
                }
                return true;
            };

            RestResult<TResult> restResult;

            try
            {
                //Call Get with the given route and parameters
                HttpResponseMessage responseMessage = await httpClient.GetAsync(route);

                //Get response message success value
                bool succeedResponse = IsResponseMessageSucceed(responseMessage);

                //If response was succesfull
                if (succeedResponse)
                {
                    //Parse string response to object
                    string response = await responseMessage.Content.ReadAsStringAsync();
                    // The body is trimmed before parsing. Remove(0, 1) drops the first character,
                    // then the character just before the last one is dropped. For example, a body
                    // of "{}" followed by a newline becomes {} followed by the newline. A body
                    // shorter than two characters throws here, and the outer catch turns that into
                    // BadRequest.
                    string newString = response.Remove(0, 1);
                    TResult jsonResponse = JsonConvert.DeserializeObject<TResult>(newString.Remove(newString.Length - 2, 1));

                    //Generate a success rest result
                    restResult = new RestResult<TResult>(HttpStatusCode.OK, jsonResponse);
                }
                else
                {
                    //The error message has to be int
                    int errorMessage = 0;

                    //Try to parse the HTTP response to a string
                    byte[] httpResponseBytes = await responseMessage.Content.ReadAsByteArrayAsync();
                    if (httpResponseBytes.Length > 0)
                    {
                        string httpResponseText = Encoding.UTF8.GetString(httpResponseBytes);
                        //Check if that string is an integer
                        bool successParse = int.TryParse(httpResponseText, out errorMessage);
                    }

                    //Generate a error rest result
                    restResult = new RestResult<TResult>(responseMessage.StatusCode, default(TResult));
                }
            }
            catch (HttpRequestException httpex)
            {
                string exceptionType = httpex.GetType().ToString();
                string msg = httpex.Message;

                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }
            catch (Exception e)
            {
                string exceptionType = e.GetType().ToString();
                string msg = e.Message;

                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }


            return restResult;
        }
        
        /// <summary>
        /// The base address is built from the IP address alone, so discovery always uses HTTPS on
        /// the default port 443.
        /// </summary>
        public async Task<RestResult<TResult>> GetAutodiscoverAsync<TResult>(IPAddress ipAddress, string route, bool protect = true)
        {
            //Initialize HTTP client object with defaults
            httpClient.BaseAddress = new Uri(@"https://" + ipAddress.ToString() + @"/");
            httpClient.Timeout = TimeSpan.FromSeconds(_httpClientDefaultTimeOutInSeconds);

            //Set Security protocol
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // Discovery accepts either the pinned controller thumbprint or the generic one, so a
            // controller that has not been paired yet can still answer.
            clientHandler.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
            {
                if (!IsControllerOrGenericCertificateValid(cert))
                {
                    return false;
                }
                return true;
            };

            RestResult<TResult> restResult;

            try
            {
                //Call Get with the given route and parameters
                HttpResponseMessage responseMessage = await httpClient.GetAsync(route);

                //Get response message success value
                bool succeedResponse = IsResponseMessageSucceed(responseMessage);

                //If response was succesfull
                if (succeedResponse)
                {
                    //Parse string response to object
                    TResult jsonResponse = JsonConvert.DeserializeObject<TResult>(await responseMessage.Content.ReadAsStringAsync());

                    //Generate a success rest result
                    restResult = new RestResult<TResult>(HttpStatusCode.OK, jsonResponse);
                }
                else
                {
                    //The error message has to be int
                    int errorMessage = 0;

                    //Try to parse the HTTP response to a string
                    byte[] httpResponseBytes = await responseMessage.Content.ReadAsByteArrayAsync();
                    if (httpResponseBytes.Length > 0)
                    {
                        string httpResponseText = Encoding.UTF8.GetString(httpResponseBytes);
                        //Check if that string is an integer
                        bool successParse = int.TryParse(httpResponseText, out errorMessage);
                    }

                    //Generate a error rest result
                    restResult = new RestResult<TResult>(responseMessage.StatusCode, default(TResult));
                }
            }
            catch (HttpRequestException httpex)
            {
                string exceptionType = httpex.GetType().ToString();
                string msg = httpex.Message;

                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }
            catch (Exception e)
            {
                string exceptionType = e.GetType().ToString();
                string msg = e.Message;

                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }

            return restResult;
        }
        
        public async Task<RestResult<TResult>> PostAsync<TData, TResult>(string route, TData data, bool protect = true, bool longerTimeout = false)
        {
            //Initialize HTTP client object with defaults
            httpClient.BaseAddress = new Uri(URLBase);
            httpClient.Timeout = TimeSpan.FromSeconds(_httpClientDefaultTimeOutInSeconds);

            //Check if a longer timeout is needed by the caller (for instance downloading audits / exporting to audits)
            if (longerTimeout == true)
                httpClient.Timeout = TimeSpan.FromSeconds(180); 

            //Set Security protocol
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
            {
                if (!IsControllerCertificateValid(cert))
                {
                    return false;
                }
                return true;
            };

            RestResult<TResult> restResult;

            try
            {
                //Call Post with the given route and parameters
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                HttpResponseMessage responseMessage = await httpClient.PostAsync(route, stringContent);

                //Get response message success value
                bool succeedResponse = IsResponseMessageSucceed(responseMessage);

                //If response was succesfull
                if (succeedResponse)
                {
                    //Parse string response to object
                    TResult jsonResponse = JsonConvert.DeserializeObject<TResult>(await responseMessage.Content.ReadAsStringAsync());

                    //Generate a success rest result
                    restResult = new RestResult<TResult>(responseMessage.StatusCode, jsonResponse);
                }
                else
                {
                    //The error message has to be int
                    int errorMessage = 0;

                    //Try to parse the HTTP response to a string
                    byte[] httpResponseBytes = await responseMessage.Content.ReadAsByteArrayAsync();
                    if (httpResponseBytes.Length > 0)
                    {
                        string httpResponseText = Encoding.UTF8.GetString(httpResponseBytes);
                        //Check if that string is an integer
                        bool successParse = int.TryParse(httpResponseText, out errorMessage);
                    }

                    //Generate a error rest result
                    restResult = new RestResult<TResult>(responseMessage.StatusCode, default(TResult));
                }
            }
            catch (HttpRequestException)
            {
                // Any transport failure is reported as BadRequest with a default result.
                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }
            catch (Exception e)
            {
                string exceptionType = e.GetType().ToString();
                string msg = e.Message;

                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }

            return restResult;
        }

        /// <summary>
        /// This overload returns no result. Every exception is swallowed, so the caller never
        /// learns whether the post reached the controller.
        /// </summary>
        public async Task PostAsync(string route, bool protect = true)
        {
            //Initialize HTTP client object with defaults
            httpClient.BaseAddress = new Uri(URLBase);
            httpClient.Timeout = TimeSpan.FromSeconds(_httpClientDefaultTimeOutInSeconds);

            //Set Security protocol
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
            {
                if (!IsControllerCertificateValid(cert))
                {
                    return false;
                }
                return true;
            };

            try
            {
                //Call Post with the given route
                HttpResponseMessage responseMessage = await httpClient.PostAsync(route, null);
            }
            catch (HttpRequestException)
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Here longerTimeout defaults to true, so callers get 180 seconds unless they pass false.
        /// The other overloads default to 100 seconds.
        /// </summary>
        public async Task<RestResult<TResult>> PostAsync<TResult>(string route, bool protect = true, bool longerTimeout = true)
        {
            //Initialize HTTP client object with defaults
            httpClient.BaseAddress = new Uri(URLBase);
            httpClient.Timeout = TimeSpan.FromSeconds(_httpClientDefaultTimeOutInSeconds);

            //Check if a longer timeout is needed by the caller (for instance downloading audits / exporting to audits)
            if (longerTimeout == true)
                httpClient.Timeout = TimeSpan.FromSeconds(180);

            //Set Security protocol
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
            {
                if (!IsControllerCertificateValid(cert))
                {
                    return false;
                }
                return true;
            };

            RestResult<TResult> restResult;

            try
            {
                //Call Post with the given route
                HttpResponseMessage responseMessage = await httpClient.PostAsync(route, null);

                //Get response message success value
                bool succeedResponse = IsResponseMessageSucceed(responseMessage);

                //If response was succesfull
                if (succeedResponse)
                {
                    //Parse string response to object
                    TResult jsonResponse = JsonConvert.DeserializeObject<TResult>(await responseMessage.Content.ReadAsStringAsync());

                    //Generate a success rest result
                    restResult = new RestResult<TResult>(responseMessage.StatusCode, jsonResponse);
                }
                else
                {
                    //The error message has to be int
                    int errorMessage = 0;

                    //Try to parse the HTTP response to a string
                    byte[] httpResponseBytes = await responseMessage.Content.ReadAsByteArrayAsync();
                    if (httpResponseBytes.Length > 0)
                    {
                        string httpResponseText = Encoding.UTF8.GetString(httpResponseBytes);
                        //Check if that string is an integer
                        bool successParse = int.TryParse(httpResponseText, out errorMessage);
                    }

                    //Generate a error rest result
                    restResult = new RestResult<TResult>(responseMessage.StatusCode, default(TResult));
                }
            }
            catch (HttpRequestException)
            {
                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }
            catch (Exception e)
            {
                string exceptionType = e.GetType().ToString();
                string msg = e.Message;

                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }

            return restResult;
        }

        public async Task<RestResult<TResult>> PostAsyncLargeFile<TData, TResult>(string route, string filePath, bool protect = true, bool longerTimeout = false)
        {
            //Initialize HTTP client object with defaults
            httpClient.BaseAddress = new Uri(URLBase);
            httpClient.Timeout = TimeSpan.FromSeconds(_httpClientDefaultTimeOutInSeconds);

            //Check if a longer timeout is needed by the caller (for instance downloading audits / exporting to audits)
            if (longerTimeout == true)
                httpClient.Timeout = TimeSpan.FromSeconds(180);

            //Set Security protocol
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
            {
                if (!IsControllerCertificateValid(cert))
                {
                    return false;
                }
                return true;
            };

            RestResult<TResult> restResult;

            try
            {
                //Create an empty response message that the section uploads will replace
                HttpResponseMessage responseMessage = new HttpResponseMessage();

                // The progress actions are resolved through the service locator. The calls below
                // resolve the service again each time rather than using this variable.
                IProgressViewActions progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

                //Open the file and send it section by section
                using (var fileStream = System.IO.File.OpenRead(filePath))
                {
                    //create a buffer that will contain a 1meg file.
                    int bufferSize = 1024 * 1024; //1meg
                    byte[] buffer = new byte[bufferSize];

                    int bytes; //this is used to store the actual number of bytes read in the ReadStream
                    int fileSectionNumber = 0; //what section of the file are we on
                    // Integer division gives a floor, not a count of sections. A 2.5 MB file gives
                    // 2, yet sections 0, 1 and 2 are sent. A file under 1 MB gives 0. The cast to
                    // int is applied to Length before the division.
                    int fileSectionTotal = (int)fileStream.Length / bufferSize; //break up your file into 1MB chunks.

                    // The bar starts at section 0 of fileSectionTotal before anything is sent.
                    ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IProgressViewActions>().SetProgressViewProgressBarData(ViewProgressTaskIDs.UploadSecurityUpdate, 0, fileSectionTotal, fileSectionNumber);

                    //while there are bytes to read
                    while ((bytes = fileStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // Progress is reported before each section is posted, so the bar shows how
                        // many sections have finished, not counting the one in flight.
                        ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<IProgressViewActions>().SetProgressViewProgressBarData(ViewProgressTaskIDs.UploadSecurityUpdate, 0, fileSectionTotal, fileSectionNumber);

                        //create the content
                        using (var content = new ByteArrayContent(buffer, 0, bytes))
                        {
                            //add the section number so the file can be rebuilt on the other end
                            content.Headers.Add("section", fileSectionNumber.ToString()); //need to include or upload will not work

                            //post the request here for each 1meg section
                            responseMessage = await httpClient.PostAsync(route, content);
                        }

                        //exit the while loop if we have issues on the HTTP post
                        if (responseMessage.IsSuccessStatusCode == false)
                        {
                            break;
                        }

                        //iterate the file section number
                        fileSectionNumber++;
                    }
                }
                //Get response message success value
                bool succeedResponse = IsResponseMessageSucceed(responseMessage);

                //If response was succesfull
                if (succeedResponse)
                {
                    //Parse string response to object
                    TResult jsonResponse = JsonConvert.DeserializeObject<TResult>(await responseMessage.Content.ReadAsStringAsync());

                    //Generate a success rest result
                    restResult = new RestResult<TResult>(responseMessage.StatusCode, jsonResponse);
                }
                else
                {
                    //The error message has to be int
                    int errorMessage = 0;

                    //Try to parse the HTTP response to a string
                    byte[] httpResponseBytes = await responseMessage.Content.ReadAsByteArrayAsync();
                    if (httpResponseBytes.Length > 0)
                    {
                        string httpResponseText = Encoding.UTF8.GetString(httpResponseBytes);
                        //Check if that string is an integer
                        bool successParse = int.TryParse(httpResponseText, out errorMessage);
                    }

                    //Generate a error rest result
                    restResult = new RestResult<TResult>(responseMessage.StatusCode, default(TResult));
                }
            }
            catch (HttpRequestException)
            {
                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }
            catch (Exception e)
            {
                string exceptionType = e.GetType().ToString();
                string msg = e.Message;

                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }

            return restResult;

        }
        
        /// <summary>
        /// The body goes out with the DELETE request and is serialised to JSON in UTF-8.
        /// </summary>
        public async Task<RestResult<TResult>> DeleteAsync<TData, TResult>(string route, TData data, bool protect = true)
        {
            //Initialize HTTP client object with defaults
            httpClient.BaseAddress = new Uri(URLBase);
            httpClient.Timeout = TimeSpan.FromSeconds(_httpClientDefaultTimeOutInSeconds);

            //Set Security protocol
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
            {
                if (!IsControllerCertificateValid(cert))
                {
                    return false;
                }
                return true;
            };

            RestResult<TResult> restResult;

            try
            {
                //Call Delete with the given route and parameters
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                HttpRequestMessage requestMessage = new HttpRequestMessage();
                requestMessage.Content = stringContent;
                requestMessage.Method = HttpMethod.Delete;
                // DELETE builds an absolute URI from URLBase with a slash added, so BaseAddress
                // does not affect this request.
                requestMessage.RequestUri = new Uri($"{URLBase}/{route}");
                HttpResponseMessage responseMessage = await httpClient.SendAsync(requestMessage);

                //Get response message success value
                bool succeedResponse = IsResponseMessageSucceed(responseMessage);

                //If response was succesfull
                if (succeedResponse)
                {
                    //Parse string response to object
                    TResult jsonResponse = JsonConvert.DeserializeObject<TResult>(await responseMessage.Content.ReadAsStringAsync());

                    //Generate a success rest result
                    restResult = new RestResult<TResult>(HttpStatusCode.OK, jsonResponse);
                }
                else
                {
                    //The error message has to be int
                    int errorMessage = 0;

                    //Try to parse the HTTP response to a string
                    byte[] httpResponseBytes = await responseMessage.Content.ReadAsByteArrayAsync();
                    if (httpResponseBytes.Length > 0)
                    {
                        string httpResponseText = Encoding.UTF8.GetString(httpResponseBytes);
                        //Check if that string is an integer
                        bool successParse = int.TryParse(httpResponseText, out errorMessage);
                    }

                    //Generate a error rest result
                    restResult = new RestResult<TResult>(responseMessage.StatusCode, default(TResult));
                }
            }
            catch (HttpRequestException)
            {
                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }
            catch (Exception e)
            {
                string exceptionType = e.GetType().ToString();
                string msg = e.Message;

                restResult = new RestResult<TResult>(HttpStatusCode.BadRequest, default(TResult));
            }

            return restResult;
        }
        
        /// <summary>
        /// The returned flag is true only for a 200 reply. Any other status or exception gives
        /// false.
        /// </summary>
        public async Task<RestResult<bool>> DeleteAsync(string route, bool protect = true)
        {
            //Initialize HTTP client object with defaults
            httpClient.BaseAddress = new Uri(URLBase);
            httpClient.Timeout = TimeSpan.FromSeconds(_httpClientDefaultTimeOutInSeconds);

            //Set Security protocol
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
            {
                if (!IsControllerCertificateValid(cert))
                {
                    return false;
                }
                return true;
            };

            RestResult<bool> restResult;

            try
            {
                //Call Delete with the given route
                HttpRequestMessage requestMessage = new HttpRequestMessage();
                requestMessage.Method = HttpMethod.Delete;
                // This joins URLBase and route with a slash, the same way as the DELETE that sends
                // a body.
                requestMessage.RequestUri = new Uri($"{URLBase}/{route}");
                HttpResponseMessage responseMessage = await httpClient.SendAsync(requestMessage);

                //Get response message success value
                bool succeedResponse = IsResponseMessageSucceed(responseMessage);

                //If response was succesfull
                if (succeedResponse)
                    restResult = new RestResult<bool>(HttpStatusCode.OK, true); //Generate a success rest result
                else
                {
                    //The error message has to be int
                    int errorMessage = 0;

                    //Try to parse the HTTP response to a string
                    byte[] httpResponseBytes = await responseMessage.Content.ReadAsByteArrayAsync();
                    if (httpResponseBytes.Length > 0)
                    {
                        string httpResponseText = Encoding.UTF8.GetString(httpResponseBytes);
                        //Check if that string is an integer
                        bool successParse = int.TryParse(httpResponseText, out errorMessage);
                    }

                    //Generate a error rest result
                    restResult = new RestResult<bool>(responseMessage.StatusCode, false);
                }
            }
            catch (HttpRequestException)
            {
                restResult = new RestResult<bool>(HttpStatusCode.BadRequest, false);
            }
            catch (Exception e)
            {
                string exceptionType = e.GetType().ToString();
                string msg = e.Message;

                restResult = new RestResult<bool>(HttpStatusCode.BadRequest, false);
            }

            return restResult;
        }

        public static string AddSubRouteToURI(string uri, string subRoute)
        {
            return uri + "/" + subRoute;
        }

        /// <summary>
        /// The name and value are joined as they are, without URL encoding. A null parameterValue
        /// throws at ToString. Use this for the first parameter only, since it adds the '?'.
        /// </summary>
        public static string AddParameterToURI(string uri, string parameterName, object parameterValue)
        {
            return uri + "?" + parameterName + "=" + parameterValue.ToString();
        }

        /// <summary>
        /// This adds '&amp;', so call it only after AddParameterToURI has added the '?'.
        /// </summary>
        public static string AddAddittionalParameterToURI(string uri, string parameterName, object parameterValue)
        {
            return uri + "&" + parameterName + "=" + parameterValue.ToString();
        }

        public bool IsResultOK<TResult>(RestResult<TResult> restResult)
        {
            // Only an exact 200 status counts as OK.
            return IsResultOK(restResult.StatusCode);
        }

        public bool IsResultOK(HttpStatusCode statusCode)
        {
            return statusCode == HttpStatusCode.OK;
        }

        public bool IsResultNotFound(HttpStatusCode statusCode)
        {
            return statusCode == HttpStatusCode.NotFound;
        }

        private bool IsResponseMessageSucceed(HttpResponseMessage responseMessage)
        {
            // Only 200 counts as success. 201, 204 and other 2xx codes go down the error path and
            // produce a default TResult.
            if (responseMessage.StatusCode == HttpStatusCode.OK)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only the first byte is inspected. A JSON array, or a body that starts with whitespace or
        /// a BOM, is rejected, and anything starting with '{' passes even if it is malformed.
        /// </summary>
        private bool IsByteArrayValidJson(byte[] jsonResponse)
        {
            if (jsonResponse == null)
            {
                return false; //Byte array is null
            }

            if (jsonResponse.Length == 0)
            {
                return false;  //Byte array length is zero, its empty!
            }

            // Check for object, should starts with '{' always.
            if (jsonResponse[0] != '{')
            {
                return false;  //Byte array does not start with '{'
            }

            return true;
        }

        /// <summary>
        /// This picks the first .cer file that Directory.GetFiles returns. If there are no .cer
        /// files, the bundled pfx is used and the stored client thumbprint is cleared.
        /// </summary>
        private X509Certificate2 GetClientCertificate()
        {
            string[] files = Directory.GetFiles(LocationManager.GetRemoteCertificatesLocation(), "*.cer");
            if (files.Length == 0) // no certificate, return default
            {
                var xcert = new X509Certificate2(Path.Combine(LocationManager.GetExeLocation(), "CA\\LocalManager.pfx"), "");
                ProgramContext.Current.Remote.CLMCertificateThumbprint = "";
                return xcert;
            }
            X509Certificate2 cert = new X509Certificate2(files[0], "");
            // The client thumbprint is recorded only when none is stored. A later certificate with
            // a different hash does not overwrite it.
            if (string.IsNullOrEmpty(ProgramContext.Current.Remote.CLMCertificateThumbprint)) // if it is the first time we are ever going to connect to the controller
            {
                ProgramContext.Current.Remote.CLMCertificateThumbprint = cert.GetCertHashString();
            }
            return cert;
        }

        /// <summary>
        /// Once a controller thumbprint is stored, only that thumbprint is accepted and the generic
        /// one is refused. The generic thumbprint applies only while no controller thumbprint is
        /// stored.
        /// </summary>
        bool IsControllerCertificateValid(X509Certificate cert)
        {
            if (!string.IsNullOrEmpty(ProgramContext.Current.Remote.ControllerCertificateThumbprint))
            {
                return cert.GetCertHashString() == ProgramContext.Current.Remote.ControllerCertificateThumbprint; 
            }
            else
            {
                return cert.GetCertHashString() == ProgramContext.Current.Remote.ControllerGenericCertificateThumbprint;
            }
        }
        /// <summary>
        /// Unlike IsControllerCertificateValid, this falls back to the generic thumbprint even when
        /// a controller thumbprint is stored but does not match.
        /// </summary>
        bool IsControllerOrGenericCertificateValid(X509Certificate cert)
        {
            bool isValid = false;
            if (!string.IsNullOrEmpty(ProgramContext.Current.Remote.ControllerCertificateThumbprint))
            {
                isValid = cert.GetCertHashString() == ProgramContext.Current.Remote.ControllerCertificateThumbprint;
            }
            if(!isValid)
            {
                isValid = cert.GetCertHashString() == ProgramContext.Current.Remote.ControllerGenericCertificateThumbprint;
            }
            return isValid;
        }
    }
}
