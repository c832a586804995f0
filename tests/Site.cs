namespace LanraVexGallery.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>A copy of the example site (src/App) served by the web server stand-in on a free port.</summary>
    public class Site : IDisposable
    {
        private readonly WebHost.Server server;
        /// <summary>
        /// Redirects are not followed, so a redirect's own Status and Location stay readable.
        /// Cookies are not kept, so requests on this one shared client carry no session between
        /// them.
        /// </summary>
        private readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });

        public Site()
            : this("Administrators, Registered Users")
        {
        }

        /// <summary>
        /// Each Site copies the app into its own temp folder and sets its UserRoles before the
        /// server starts, so sites with other roles share neither files nor database.
        /// </summary>
        protected Site(string userRoles)
        {
            Root = Path.Combine(Path.GetTempPath(), "lvg-site-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(Repo.Root, "src/App"), Root);
            string config = Path.Combine(Root, "web.config");
            // Only the key-then-value form of the UserRoles entry is replaced. A config without it
            // is written back unchanged and keeps its roles.
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "key=\"UserRoles\" value=\"[^\"]*\"", "key=\"UserRoles\" value=\"" + userRoles + "\""));
            Port = Repo.FreePort();
            server = new WebHost.Server(Root, Port);
            server.Start();
        }

        public string Root { get; }

        public int Port { get; }

        /// <summary>The portal's home folder on disk, with a trailing slash.</summary>
        public string Home
        {
            // Path.Combine keeps the trailing slash, so callers append "LanraVexGallery/..."
            // straight onto it.
            get { return Path.Combine(Root, "Portals/0/"); }
        }

        /// <summary>
        /// Files ending in .db and folders named Portals are left out at every level, so the copy
        /// starts without the source's database files and portal files.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from).Where(f => !f.EndsWith(".db")))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from).Where(d => Path.GetFileName(d) != "Portals"))
            {
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        /// <summary>Opens a page as a browser of that user agent (by default a current Chromium).</summary>
        public Page Open(string pathAndQuery, string userAgent = null)
        {
            // A non-IE agent by default. Pages that branch on the browser see the newer one unless
            // a test passes another.
            return Send(new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1:" + Port + pathAndQuery), userAgent ?? "Mozilla/5.0 (X11; Linux aarch64) Chrome/156.0 Safari/537.36");
        }

        internal Page Send(HttpRequestMessage request, string userAgent)
        {
            request.Headers.UserAgent.ParseAdd(userAgent);
            // Blocks until the response arrives, so each request finishes before the test goes on.
            HttpResponseMessage response = client.SendAsync(request).Result;
            // The page keeps the agent, so postbacks made from it send the same one.
            return new Page(this, request.RequestUri, response) { UserAgent = userAgent };
        }

        /// <summary>Runs a query on the site's database.</summary>
        public DataTable Query(string sql)
        {
            // GetFactory throws if no provider of that name is registered.
            using (DbConnection connection = DbProviderFactories.GetFactory("Mono.Data.Sqlite").CreateConnection())
            {
                // The database sits under this site's Root, so each site copy has its own data.
                connection.ConnectionString = "Data Source=" + Path.Combine(Root, "App_Data/LanraVexGallery.db");
                connection.Open();
                DbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                var table = new DataTable();
                // Load reads every row before the connection closes. An UPDATE returns no rows, so
                // it yields an empty table, which is how the tests change settings.
                table.Load(command.ExecuteReader());
                return table;
            }
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    /// <summary>The example site whose user's only role may upload images.</summary>
    public class ImageUserSite : Site
    {
        public ImageUserSite()
            : base("Registered Users")
        {
        }
    }

    /// <summary>
    /// Every class in the "site" collection shares one Site instance, and xUnit runs them one after
    /// another, never in parallel.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }

    /// <summary>A page as a browser holds it: its HTML and the form's fields, ready to post back.</summary>
    public class Page
    {
        /// <summary>
        /// A control's id is Prefix + "_" + id, and its posted name is Prefix + "$" + id.
        /// </summary>
        private const string Prefix = "dnn_ctr400";
        private readonly Site site;
        /// <summary>
        /// A list rather than a dictionary: names may repeat, and the post keeps the page's order.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Keyed by posted name, so attaching again under the same name replaces the earlier file.
        /// </summary>
        private readonly Dictionary<string, Tuple<string, byte[]>> files = new Dictionary<string, Tuple<string, byte[]>>();

        internal Page(Site site, Uri url, HttpResponseMessage response)
        {
            this.site = site;
            Url = url;
            Status = response.StatusCode;
            Location = response.Headers.Location == null ? null : response.Headers.Location.ToString();
            Html = response.Content.ReadAsStringAsync().Result;
            // Parsed once here, so every Page is a form ready to post back.
            ReadForm();
        }

        /// <summary>
        /// Set, Check and Attach return a copy and leave this page as it was. A test can post
        /// several times from one rendered form. Status and Location are not copied.
        /// </summary>
        private Page(Page form)
        {
            site = form.site;
            Url = form.Url;
            Html = form.Html;
            UserAgent = form.UserAgent;
            fields.AddRange(form.fields);
            files = new Dictionary<string, Tuple<string, byte[]>>(form.files);
        }

        public Uri Url { get; }

        internal string UserAgent { get; set; }

        public HttpStatusCode Status { get; }

        public string Location { get; }

        public string Html { get; }

        private static string Attribute(string tag, string name)
        {
            // Only double-quoted attributes preceded by whitespace are found. Others give null.
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        private void ReadForm()
        {
            foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
            {
                string tag = input.Value, type = Attribute(tag, "type"), name = Attribute(tag, "name");
                // Like a browser, this leaves out unnamed inputs, submit and file inputs, and
                // unchecked boxes or radios. The clicked button and the files are added in
                // PostBack.
                if (name == null || type == "submit" || type == "file" || ((type == "checkbox" || type == "radio") && !tag.Contains("checked")))
                {
                    continue;
                }
                // A checked box or radio without a value posts "on". Any other input without a
                // value posts "".
                fields.Add(new KeyValuePair<string, string>(name, Attribute(tag, "value") ?? (type == "checkbox" || type == "radio" ? "on" : "")));
            }
            foreach (Match select in Regex.Matches(Html, "<select[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                var options = Regex.Matches(select.Groups[1].Value, "<option[^>]*>").Cast<Match>().Select(m => m.Value).ToList();
                // A list with nothing selected posts its first option, and an empty list posts
                // nothing.
                string chosen = options.FirstOrDefault(o => o.Contains("selected")) ?? options.FirstOrDefault();
                if (chosen != null)
                {
                    // The name is read from the opening tag only, so an option's attributes cannot
                    // match.
                    fields.Add(new KeyValuePair<string, string>(Attribute(select.Value.Substring(0, select.Value.IndexOf('>') + 1), "name"), Attribute(chosen, "value")));
                }
            }
            // Only textareas whose name comes before the closing ">" are read. Leading line breaks
            // are trimmed from the content.
            foreach (Match area in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            {
                fields.Add(new KeyValuePair<string, string>(area.Groups[1].Value, WebUtility.HtmlDecode(area.Groups[2].Value.TrimStart('\r', '\n'))));
            }
        }

        private static string Name(string id)
        {
            return Prefix + "$" + id;
        }

        /// <summary>Whether the control was rendered (a control that is not Visible is not).</summary>
        public bool Shows(string id)
        {
            // Matches the exact double-quoted id, so a hidden control that is not rendered gives
            // false.
            return Html.Contains("id=\"" + Prefix + "_" + id + "\"");
        }

        public string Tag(string id)
        {
            // Fails the test when the element is missing, where Text returns null instead.
            Match m = Regex.Match(Html, "<[a-z]+[^>]*id=\"" + Prefix + "_" + id + "\"[^>]*>");
            Assert.True(m.Success, id + " is not on the page");
            return m.Value;
        }

        /// <summary>The display style of an element the code shows and hides.</summary>
        public string Display(string id)
        {
            // No style, or no display in it, gives "".
            Match m = Regex.Match(Attribute(Tag(id), "style") ?? "", "display:\\s*([a-z]+)");
            return m.Success ? m.Groups[1].Value : "";
        }

        /// <summary>The text of a label.</summary>
        public string Text(string id)
        {
            // The lazy match stops at the first "</span>", so a span holding spans is cut there.
            Match m = Regex.Match(Html, "<span[^>]*id=\"" + Prefix + "_" + id + "\"[^>]*>(.*?)</span>", RegexOptions.Singleline);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        public string[] Options(string id)
        {
            Match m = Regex.Match(Html, "<select[^>]*id=\"" + Prefix + "_" + id + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
            // A missing list gives an empty array.
            return Regex.Matches(m.Groups[1].Value, "value=\"([^\"]*)\"").Cast<Match>().Select(o => o.Groups[1].Value).ToArray();
        }

        /// <summary>This form with a text box, list or hidden field set; null takes it out (an unchecked box).</summary>
        public Page Set(string id, string value)
        {
            var form = new Page(this);
            // Every field of that name is removed first, so Set replaces a value instead of adding
            // a second.
            form.fields.RemoveAll(f => f.Key == Name(id));
            if (value != null)
            {
                form.fields.Add(new KeyValuePair<string, string>(Name(id), value));
            }
            return form;
        }

        public Page Check(string id, bool on = true)
        {
            // Unchecked means the field is left out, since a browser sends nothing for an
            // unchecked box.
            return Set(id, on ? "on" : null);
        }

        public Page Attach(string id, string fileName, byte[] content)
        {
            var form = new Page(this);
            form.files[Name(id)] = Tuple.Create(fileName, content);
            return form;
        }

        /// <summary>Posts the form back as the control's AutoPostBack would.</summary>
        public Page Change(string id, string value)
        {
            // The control's posted name goes as __EVENTTARGET and no button is sent, as
            // __doPostBack does.
            return Set(id, value).PostBack(Name(id), null);
        }

        /// <summary>Clicks a button (posted by name) or a link button (posted as the event target).</summary>
        public Page Click(string id)
        {
            // A submit is recognised only if its type comes before its name in the tag. Any other
            // control is posted as the event target.
            bool submit = Regex.IsMatch(Html, "<input[^>]*type=\"submit\"[^>]*name=\"" + Regex.Escape(Name(id)) + "\"");
            return submit ? PostBack("", Name(id)) : PostBack(Name(id), null);
        }

        private Page PostBack(string eventTarget, string button)
        {
            var form = new MultipartFormDataContent();
            Action<string, HttpContent, string> add = (name, content, fileName) =>
            {
                // The quotes are added here, so the part name and file name go out quoted.
                content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + name + "\"", FileName = fileName == null ? null : "\"" + fileName + "\"" };
                form.Add(content);
            };
            // The page's own __EVENTTARGET is dropped, so exactly one is sent.
            foreach (var field in fields.Where(f => f.Key != "__EVENTTARGET"))
            {
                add(field.Key, new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(field.Value)), null);
            }
            add("__EVENTTARGET", new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(eventTarget)), null);
            if (button != null)
            {
                // The clicked button is posted by its name, which is how the server tells which
                // button was pressed.
                add(button, new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes("submit")), null);
            }
            foreach (var file in files)
            {
                var content = new ByteArrayContent(file.Value.Item2);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                add(file.Key, content, file.Value.Item1);
            }
            // Posts to this page's own Url with the agent it was opened with.
            return site.Send(new HttpRequestMessage(HttpMethod.Post, Url) { Content = form }, UserAgent);
        }
    }
}
