// Stand-in for the update server (a remote service, not rebuilt): HTTP on 127.0.0.1.
// GET  /ServoVer/Version.xml   the version list (001's SoftWareVersion XML) with one SetUpVersion:
//                              the package it holds (DateValue, Version, UpdateMessage(_en), UpdateTime)
// GET  /<DateValue>.zip        that package, a zip built at start from a folder or a file
// POST /upload                 a file sent by WebClient.UploadFile (multipart) or as the raw body;
//                              stored in the upload folder under its own name
// Usage: UpdateServer <port> [--package folder|file] [--version 9.9.9] [--date yyyyMMddHHmm]
//                            [--desc text] [--desc-en text] [--uploads folder]
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using UninstallHelper;

namespace UpdateServer
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("usage: UpdateServer <port> [--package folder|file] [--version v] [--date d] [--desc text] [--desc-en text] [--uploads folder]");
                return 2;
            }
            var opt = new Dictionary<string, string>();
            for (var i = 1; i + 1 < args.Length; i += 2) opt[args[i].TrimStart('-')] = args[i + 1];
            string Opt(string key, string def) => opt.TryGetValue(key, out var v) ? v : def;

            var version = new SetUpVersion
            {
                DateValue = Opt("date", DateTime.Now.ToString("yyyyMMddHHmm")),
                Version = Opt("version", "9.9.9"),
                UpdateMessage = Opt("desc", "更新说明"),
                UpdateMessage_en = Opt("desc-en", "Release notes"),
                UpdateTime = DateTime.Now.ToString("yyyy-MM-dd"),
                Mode = ""
            };
            var tmp = Path.Combine(Path.GetTempPath(), "updateserver-" + Guid.NewGuid().ToString("N") + ".xml");
            new SoftWareVersion().AddVersionDate(version, tmp);
            var versionXml = File.ReadAllBytes(tmp);
            File.Delete(tmp);
            var package = BuildZip(Opt("package", AppContext.BaseDirectory + "UpdateServer.dll"));
            var uploads = Path.GetFullPath(Opt("uploads", "uploads"));

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening http://127.0.0.1:" + port + "/ version " + version.Version + " package " + version.DateValue + ".zip uploads " + uploads);
            while (true)
            {
                var ctx = listener.GetContext();
                var path = ctx.Request.Url.AbsolutePath;
                try
                {
                    if (ctx.Request.HttpMethod == "GET" && path == "/ServoVer/Version.xml")
                        Send(ctx, 200, versionXml);
                    else if (ctx.Request.HttpMethod == "GET" && path == "/" + version.DateValue + ".zip")
                        Send(ctx, 200, package);
                    else if ((ctx.Request.HttpMethod == "POST" || ctx.Request.HttpMethod == "PUT") && path == "/upload")
                    {
                        var name = Store(ctx.Request, uploads);
                        Console.WriteLine("stored " + name);
                        Send(ctx, 200, Encoding.UTF8.GetBytes("OK"));
                    }
                    else
                        Send(ctx, 404, Encoding.UTF8.GetBytes("not found"));
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(path + ": " + ex.Message);
                    try { Send(ctx, 500, Encoding.UTF8.GetBytes(ex.Message)); } catch (Exception) { }
                }
            }
        }

        static byte[] BuildZip(string source)
        {
            using var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                if (Directory.Exists(source))
                {
                    foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                        zip.CreateEntryFromFile(file, Path.GetRelativePath(source, file).Replace('\\', '/'));
                }
                else
                    zip.CreateEntryFromFile(source, Path.GetFileName(source));
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Saves the request's file into the upload folder and returns its name.
        /// </summary>
        static string Store(HttpListenerRequest request, string folder)
        {
            using var ms = new MemoryStream();
            request.InputStream.CopyTo(ms);
            var body = ms.ToArray();
            var name = "upload.bin";
            var type = request.ContentType ?? "";
            var b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (type.StartsWith("multipart/", StringComparison.OrdinalIgnoreCase) && b >= 0)
            {
                // one part: headers up to the blank line, the file up to the closing boundary
                var text = Encoding.Latin1.GetString(body);
                var boundary = "--" + type.Substring(b + 9).Trim('"');
                var head = text.IndexOf(boundary, StringComparison.Ordinal);
                var start = text.IndexOf("\r\n\r\n", head, StringComparison.Ordinal) + 4;
                var end = text.IndexOf("\r\n" + boundary, start, StringComparison.Ordinal);
                var headers = text.Substring(head, start - head);
                var f = headers.IndexOf("filename=\"", StringComparison.OrdinalIgnoreCase);
                if (f >= 0) name = headers.Substring(f + 10, headers.IndexOf('"', f + 10) - f - 10);
                body = body.AsSpan(start, end - start).ToArray();
            }
            name = Path.GetFileName(name.Replace('\\', '/'));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, name), body);
            return name;
        }

        static void Send(HttpListenerContext ctx, int status, byte[] data)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentLength64 = data.Length;
            ctx.Response.OutputStream.Write(data, 0, data.Length);
            ctx.Response.Close();
        }
    }
}
