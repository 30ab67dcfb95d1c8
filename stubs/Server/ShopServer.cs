// Stand-in for the shop's web API and the bank's payment page: the HTTP endpoints over ShopData.
using System.Net;

namespace NorvoNo.Stubs.Server
{
    public record SignInRequest(string? User, string? Password);
    public record SignUpRequest(string? UserName, string? Email, string? Password, string? FirstName, string? LastName, string? MobileNumber, string? Gender);
    public record PinRequest(string? EmailOrMobile, string? Pin, string? Password);
    public record ReviewRequest(int UserId, string? Subject, string? Review);
    public record DefaultAddressRequest(string? AddressType, int AddressId);
    public record ContactRequest(string? Name, string? Email, string? Subject, string? Message);
    public record OrderRequest(int UserId, List<OrderLine>? Products, int BillingAddId, int ShippingAddId, string? CouponCode);

    /// <summary>
    /// Builds the shop server. Tests host it in-process:
    /// <c>var data = ShopData.LoadSeed(); var app = ShopServer.Create("http://127.0.0.1:0", data); await app.StartAsync();</c>
    /// then read <c>app.Urls</c> for the port and call <c>data.MarkOrderPaid(id)</c> to pay an order.
    /// </summary>
    public static class ShopServer
    {
        public const string PaymentComplete = "elnera_app_sampath_complete";
        public const string PaymentIncomplete = "elnera_app_sampath_incomplete";

        public static WebApplication Create(string url, ShopData? data = null)
        {
            var uri = new Uri(url);
            if (!IPAddress.TryParse(uri.Host, out var ip) || !IPAddress.IsLoopback(ip))
            {
                throw new ArgumentException($"The shop server binds to a loopback address only, not {url}.");
            }

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            builder.Services.AddSingleton(data ?? ShopData.LoadSeed());

            var app = builder.Build();
            MapCatalogue(app);
            MapAccount(app);
            MapProfile(app);
            MapOrders(app);
            return app;
        }

        /// <summary>The state of a server made by Create.</summary>
        public static ShopData Data(WebApplication app) => app.Services.GetRequiredService<ShopData>();

        private static string BaseUrl(HttpRequest request) => $"{request.Scheme}://{request.Host}/";

        /// <summary>True when the request carries a bearer token of this user.</summary>
        private static bool IsUser(HttpRequest request, ShopData data, int userId)
        {
            string header = request.Headers.Authorization.ToString();
            return header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                && data.UserIdFromToken(header["Bearer ".Length..].Trim()) == userId;
        }

        private static IResult Fail(string message, int status = 200) =>
            Results.Json(new { Success = false, Message = message }, statusCode: status);

        private static IResult Done(string message) => Results.Json(new { Success = true, Message = message });

        private static void MapCatalogue(WebApplication app)
        {
            app.MapGet("/api/authors", (ShopData data) => data.Read(d => d.Authors.ToList()));
            app.MapGet("/api/categories", (ShopData data) => data.Read(d => d.Categories.ToList()));
            app.MapGet("/api/books", (ShopData data, HttpRequest request) =>
                data.Read(d => d.Books.Select(b => BookJson(b, BaseUrl(request))).ToList()));

            app.MapGet("/api/books/{bookId:int}", (int bookId, ShopData data, HttpRequest request) =>
            {
                var book = data.Read(d => d.Books.FirstOrDefault(b => b.ServerId == bookId));
                if (book == null)
                {
                    return Results.NotFound();
                }
                return Results.Json(new[]
                {
                    new
                    {
                        BookId = book.ServerId, NID = book.NodeId, book.Name, book.SoldBy, book.AuthorName, book.Price,
                        book.Discription, book.ISBN, book.Language, book.Type, book.ItemQuantity,
                        BookImageUrl = BaseUrl(request) + book.BookImageUrl
                    }
                });
            });

            app.MapGet("/api/nodes/{nodeId:int}/reviews", (int nodeId, ShopData data) =>
            {
                if (!data.Read(d => d.Books.Any(b => b.NodeId == nodeId)))
                {
                    return Results.NotFound();
                }
                return Results.Json(data.Read(d => d.Reviews.Where(r => r.NodeId == nodeId)
                    .OrderByDescending(r => long.Parse(r.CreatedAt))
                    .Select(r => new { r.Name, r.Subject, r.CreatedAt, r.Review }).ToList()));
            });

            app.MapPost("/api/nodes/{nodeId:int}/reviews", (int nodeId, ReviewRequest body, ShopData data, HttpRequest request) =>
            {
                if (!IsUser(request, data, body.UserId))
                {
                    return Results.Unauthorized();
                }
                if (!data.Read(d => d.Books.Any(b => b.NodeId == nodeId)))
                {
                    return Results.NotFound();
                }
                if (string.IsNullOrWhiteSpace(body.Subject) || string.IsNullOrWhiteSpace(body.Review))
                {
                    return Results.Json(new { Status = "Failed", Message = "A subject and a review are required." }, statusCode: 400);
                }
                data.AddReview(body.UserId, nodeId, body.Subject.Trim(), body.Review.Trim());
                return Results.Json(new { Status = "Success", Message = "Review added." });
            });

            // Any image name answers the same 1x1 picture: the shop's covers are not part of the stand-in.
            byte[] pixel = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
            app.MapGet("/images/{name}", (string name) => Results.File(pixel, "image/png"));
        }

        private static object BookJson(Book b, string baseUrl) => new
        {
            b.ServerId, b.NodeId, b.Name, BookImageUrl = baseUrl + b.BookImageUrl, b.AuthorName, b.Price, b.Discription,
            b.ISBN, b.Language, b.SoldBy, b.IsNewBook, b.IsBestseller, b.Type, b.ItemQuantity, b.Categories, b.AuthorsInfo
        };

        private static void MapAccount(WebApplication app)
        {
            app.MapPost("/api/auth/signin", (SignInRequest body, ShopData data) =>
            {
                int? userId = data.SignIn(body.User, body.Password);
                return userId == null
                    ? Results.Json(new { Message = "User name or password is incorrect." }, statusCode: 401)
                    : Results.Json(new { Token = data.IssueToken(userId.Value), UserId = userId.Value.ToString() });
            });

            // A taken email or user name is an answer (200 with Error), so the app can show it.
            app.MapPost("/api/auth/signup", (SignUpRequest body, ShopData data) =>
            {
                if (string.IsNullOrWhiteSpace(body.UserName) || string.IsNullOrWhiteSpace(body.Email) || string.IsNullOrEmpty(body.Password))
                {
                    return Results.Json(new { Message = "User name, email and password are required." }, statusCode: 400);
                }
                var (userId, emailError, nameError) = data.SignUp(new User
                {
                    UserName = body.UserName.Trim(),
                    Email = body.Email.Trim(),
                    Password = body.Password,
                    FirstName = body.FirstName ?? "",
                    LastName = body.LastName ?? "",
                    MobileNumber = body.MobileNumber ?? "",
                    Gender = body.Gender ?? ""
                });
                if (userId == null)
                {
                    return Results.Json(new { Token = (string?)null, UserId = (string?)null, Error = new { EmailError = emailError, NameError = nameError } });
                }
                return Results.Json(new { Token = data.IssueToken(userId.Value), UserId = userId.Value.ToString() });
            });

            app.MapPost("/api/auth/forgot-password", (PinRequest body, ShopData data) =>
                data.SendPin(body.EmailOrMobile)
                    ? Done("A PIN has been sent to the account's email address.")
                    : Fail("No account uses this email or mobile number."));

            app.MapPost("/api/auth/forgot-password/pin", (PinRequest body, ShopData data) =>
                data.CheckPin(body.EmailOrMobile, body.Pin) ? Done("The PIN is right.") : Fail("The PIN is wrong or has expired."));

            app.MapPost("/api/auth/reset-password", (PinRequest body, ShopData data) =>
            {
                if (string.IsNullOrEmpty(body.Password))
                {
                    return Fail("A new password is required.");
                }
                return data.ResetPassword(body.EmailOrMobile, body.Pin, body.Password)
                    ? Done("The password has been changed.")
                    : Fail("The PIN is wrong or has expired.");
            });

            app.MapPost("/api/contact", (ContactRequest body, ShopData data) =>
            {
                if (string.IsNullOrWhiteSpace(body.Name) || string.IsNullOrWhiteSpace(body.Email)
                    || string.IsNullOrWhiteSpace(body.Subject) || string.IsNullOrWhiteSpace(body.Message))
                {
                    return Fail("Name, email, subject and message are required.", 400);
                }
                data.AddContactMessage(new ContactMessage(body.Name, body.Email, body.Subject, body.Message));
                return Done("Thank you, your message has been sent.");
            });
        }

        private static void MapProfile(WebApplication app)
        {
            // Everything under /api/users/{userId} needs that user's bearer token.
            var user = app.MapGroup("/api/users/{userId:int}").AddEndpointFilter(async (context, next) =>
            {
                var request = context.HttpContext.Request;
                int userId = int.Parse((string)request.RouteValues["userId"]!);
                return IsUser(request, request.HttpContext.RequestServices.GetRequiredService<ShopData>(), userId)
                    ? await next(context)
                    : Results.Unauthorized();
            });

            user.MapGet("", (int userId, ShopData data) => data.Read(d =>
            {
                var u = d.Users.First(x => x.UserId == userId);
                var billing = d.Addresses.FirstOrDefault(a => a.UserId == userId && a.AddressType == "billing" && a.IsDefault);
                return new
                {
                    u.UserId, u.UserName, UserEmail = u.Email, u.FirstName, u.LastName, u.PhoneNumber, u.MobileNumber, u.Gender,
                    Address = billing == null ? null : new
                    {
                        FullName = billing.Fullname, billing.Address1, billing.Address2, billing.PostalCode, billing.Locality, billing.Country
                    }
                };
            }));

            user.MapGet("/addresses", (int userId, ShopData data) =>
                data.Read(d => d.Addresses.Where(a => a.UserId == userId).Select(AddressJson).ToList()));

            user.MapPost("/addresses", (int userId, Address body, ShopData data) =>
            {
                if (!ShopData.AddressTypes.Contains(body.AddressType))
                {
                    return Results.BadRequest(new { Message = "AddressType must be billing or shipping." });
                }
                if (string.IsNullOrWhiteSpace(body.Fullname) || string.IsNullOrWhiteSpace(body.Address1) || string.IsNullOrWhiteSpace(body.Locality))
                {
                    return Results.BadRequest(new { Message = "Fullname, Address1 and Locality are required." });
                }
                var saved = data.SaveAddress(userId, body);
                return saved == null ? Results.NotFound() : Results.Json(data.Read(_ => AddressJson(saved)));
            });

            user.MapPost("/addresses/default", (int userId, DefaultAddressRequest body, ShopData data) =>
                data.SetDefaultAddress(userId, body.AddressType ?? "", body.AddressId)
                    ? Done("The default address has been changed.")
                    : Fail("The user has no such address of that type.", 404));

            user.MapDelete("/addresses/{addressId:int}", (int userId, int addressId, ShopData data) =>
                data.DeleteAddress(userId, addressId) ? Done("The address has been deleted.") : Fail("The user has no such address.", 404));

            user.MapGet("/purchased-books", (int userId, ShopData data) =>
                data.PurchasedBookIds(userId).Select(id => new { BookId = id }).ToList());

            user.MapGet("/notifications", (int userId, ShopData data) => data.Read(d => d.Notifications
                .Where(n => n.UserId == userId)
                .Select(n => new
                {
                    n.NotificationId, n.NotificationCategory, n.NotificationCategoryIcon, n.NotificationTitle,
                    n.NotificationDetail, n.NotificationDetailIcon, n.NotificationExpireDate
                }).ToList()));
        }

        private static object AddressJson(Address a) => new
        {
            a.AddressId, a.AddressType, a.Fullname, a.Address1, a.Address2, a.PostalCode, a.Locality, a.Country, a.MobileNum, a.IsDefault
        };

        private static void MapOrders(WebApplication app)
        {
            app.MapPost("/api/orders", (OrderRequest body, ShopData data, HttpRequest request) =>
            {
                if (!IsUser(request, data, body.UserId))
                {
                    return Results.Unauthorized();
                }
                var (order, error) = data.CreateOrder(new Order
                {
                    UserId = body.UserId,
                    Products = body.Products ?? new List<OrderLine>(),
                    BillingAddId = body.BillingAddId,
                    ShippingAddId = body.ShippingAddId,
                    CouponCode = body.CouponCode
                });
                if (order == null)
                {
                    return Results.BadRequest(new { Message = error });
                }
                return Results.Json(new { order.OrderId, PaymentUrl = $"{BaseUrl(request)}pay/{order.OrderId}" });
            });

            // The bank's page: it sends the browser on to the complete or incomplete marker page.
            app.MapGet("/pay/{orderId:int}", (int orderId, ShopData data, HttpRequest request) =>
            {
                var order = data.Read(d => d.Orders.FirstOrDefault(o => o.OrderId == orderId));
                if (order == null)
                {
                    return Results.NotFound();
                }
                bool paid = data.Read(_ => order.Paid);
                return Results.Redirect($"{BaseUrl(request)}pay/{orderId}/{(paid ? PaymentComplete : PaymentIncomplete)}");
            });

            app.MapGet("/pay/{orderId:int}/{result}", (int orderId, string result) =>
            {
                if (result != PaymentComplete && result != PaymentIncomplete)
                {
                    return Results.NotFound();
                }
                string text = result == PaymentComplete ? "Payment complete" : "Payment not completed";
                return Results.Content($"<!DOCTYPE html><html><body><h1>{text}</h1><p>Order {orderId}</p></body></html>", "text/html");
            });
        }
    }
}
