/*
 * Compresses responses coming back from the inner handler with gzip or deflate, chosen from the
 * request's Accept-Encoding header. SendAsync reads the accepted encodings before forwarding the
 * request, then checks the response: it must have content, no existing encoding, a text, JSON or
 * XML media type, and no known length below the minimum. When every check passes, the content is
 * replaced by a wrapper that copies the original headers and streams the original body through a
 * compression stream when it is serialized. Errors raised during these steps are logged and the
 * response is still returned.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using velsaVex.DataExchange;

namespace velsaVex.Handlers
{
    public class CompressionHandler : DelegatingHandler
    {
        private readonly long _minBytesToCompress;

        public CompressionHandler(long minBytesToCompress = 1024) :
            base()
        {
            // Negative minimums become 0, so every known length passes. With the default 1024, a
            // 500-byte body that has a Content-Length is left uncompressed.
            _minBytesToCompress = Math.Max(0, minBytesToCompress);
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Allow callers to explicitly skip compression logic for special handlers
            if (request.Headers.Contains("X-No-Compression"))
            {
                // Only the header's presence is checked, not its value.
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }

            // A missing quality counts as 1.0, so "deflate;q=0.5, gzip" sorts gzip first. This
            // order only matters in the fallback loop below.
            var accepts = request.Headers.AcceptEncoding?.OrderByDescending(e => e.Quality ?? 1.0).ToList();
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

            try
            {
                if (response?.Content == null || accepts == null || accepts.Count == 0)
                    return response;

                // Skip if already encoded
                if (response.Content.Headers.ContentEncoding != null && response.Content.Headers.ContentEncoding.Any())
                    return response;

                // Prefer gzip, then deflate
                var hasGzip = accepts.Any(e => string.Equals((e.Value ?? string.Empty).Trim(), "gzip", StringComparison.OrdinalIgnoreCase));
                var hasDeflate = accepts.Any(e => string.Equals((e.Value ?? string.Empty).Trim(), "deflate", StringComparison.OrdinalIgnoreCase));
                string preferred = null;
                // When both are listed, gzip wins whatever the quality values are, so "gzip;q=0.1,
                // deflate" still picks gzip.
                if (hasGzip && hasDeflate) preferred = "gzip";
                else
                {
                    // This runs only when at most one of the two is listed, so the loop finds that
                    // one or leaves preferred null.
                    foreach (var enc in accepts)
                    {
                        var v = (enc.Value ?? string.Empty).Trim().ToLowerInvariant();
                        if (v == "gzip" || v == "deflate")
                        {
                            preferred = v;
                            break;
                        }
                    }
                }

                if (preferred == null)
                    return response;

                // Only compress text/json/xml responses
                var mediaType = response.Content.Headers.ContentType?.MediaType ?? string.Empty;
                // The "json" and "xml" checks are case-sensitive but the "text" prefix check is
                // not. For example, "application/problem+json" and "text/html" pass, while
                // "image/png" returns unchanged.
                if (!mediaType.Contains("json") && !mediaType.StartsWith("text", StringComparison.OrdinalIgnoreCase) && !mediaType.Contains("xml"))
                    return response;

                // Honor minimum bytes if known
                if (response.Content.Headers.ContentLength.HasValue && response.Content.Headers.ContentLength.Value < _minBytesToCompress)
                    return response;

                // Replace content with compressed wrapper
                if (string.Equals(preferred, "gzip", StringComparison.OrdinalIgnoreCase))
                {
                    // The wrapper now owns the original content and disposes it along with itself.
                    response.Content = new GZipContent(response.Content);
                }
                else
                {
                    response.Content = new DeflateContent(response.Content);
                }

                try
                {
                    // The length is read from the wrapper. Its copied headers leave out
                    // Content-Length and its TryComputeLength returns false, so this logs
                    // "unknown".
                    new DataExchangeWriteLog { ProcessName = "CompressionHandler", ErrorMessage = string.Format("Applied {0} compression for {1} contentType={2} originalLength={3}", preferred, request.RequestUri, mediaType, response.Content.Headers.ContentLength?.ToString() ?? "unknown") }.WriteToLog();
                }
                catch
                {
                }

                return response;
            }
            catch (Exception ex)
            {
                try
                {
                    // A failure while logging is swallowed so the response is still returned.
                    new DataExchangeWriteLog { ProcessName = "CompressionHandler", ErrorMessage = "Compression error: " + ex.Message }.WriteToLog();
                }
                catch { }
                return response;
            }
        }

        private abstract class CompressedContentBase : HttpContent
        {
            protected readonly HttpContent _original;

            protected CompressedContentBase(HttpContent original)
            {
                // Headers are copied once, here, so later changes to the original's headers are
                // not seen.
                _original = original ?? throw new ArgumentNullException(nameof(original));
                // Copy headers except content-length (we'll recompute) and content-encoding
                foreach (var header in _original.Headers)
                {
                    if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (string.Equals(header.Key, "Content-Encoding", StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Content-Encoding is skipped above so each subclass sets only its own
                    // encoding.
                    Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            protected override bool TryComputeLength(out long length)
            {
                // The compressed size is only known after the body is written, so no length is
                // reported.
                length = -1;
                return false;
            }

            protected override void Dispose(bool disposing)
            {
                // Disposing the wrapper also disposes the wrapped content.
                if (disposing)
                    _original.Dispose();
                base.Dispose(disposing);
            }
        }

        private class GZipContent : CompressedContentBase
        {
            public GZipContent(HttpContent original)
                : base(original)
            {
                Headers.ContentEncoding.Add("gzip");
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                // leaveOpen keeps the transport stream usable after the compressor is disposed.
                // Disposing the compressor writes the gzip trailer.
                using (var gzip = new GZipStream(stream, CompressionMode.Compress, leaveOpen: true))
                {
                    await _original.CopyToAsync(gzip).ConfigureAwait(false);
                    // Pushes buffered compressed bytes to the stream before the gzip stream is
                    // closed.
                    await gzip.FlushAsync().ConfigureAwait(false);
                }
            }
        }

        private class DeflateContent : CompressedContentBase
        {
            public DeflateContent(HttpContent original)
                : base(original)
            {
                Headers.ContentEncoding.Add("deflate");
            }

            protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
            {
                // Same flow as the gzip wrapper, but it writes a raw deflate stream with no gzip
                // header or trailer.
                using (var deflate = new DeflateStream(stream, CompressionMode.Compress, leaveOpen: true))
                {
                    await _original.CopyToAsync(deflate).ConfigureAwait(false);
                    await deflate.FlushAsync().ConfigureAwait(false);
                }
            }
        }
    }
}
