/*
 * Fetches live cam entries and categories from a web service, turns their JSON into
 * VideoThumbModel and CategoryModel lists localized to the device language, and stores them in
 * GlobalContainer together with a success flag. It also posts view, like and dislike actions for a
 * live cam. Each method checks connectivity first and builds its own HttpClient whose Host header
 * comes from the service base URI. Errors inside each try block are passed to Firebase.LogError
 * and become empty lists, null or false instead of reaching the caller.
 */
using Newtonsoft.Json.Linq;
using Reskin.Soundboard.Core.Helpers;
using Reskin.Soundboard.Core.Model;
using Reskin.Soundboard.Core.Services.Firebase;
using Reskin.Soundboard.Core.Services.Localization;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Reskin.Soundboard.Core.Data
{
    public class LiveCamDataHelper
    {
        /// <summary>
        /// GlobalContainer.Videos is assigned on every path, and offline or failed calls assign an
        /// empty list. VideosApiCallSuccessful becomes true only when the response has a
        /// liveCamData key and every item parses, and false on any exception. It is left unchanged
        /// when the device is offline or the key is missing.
        /// </summary>
        public static async Task GetLiveCamDataOnline()
        {
            List<VideoThumbModel> liveCamData = new List<VideoThumbModel>();

            if (ConnectivityHelper.IsConnectedToInternet())
            {
                try
                {
                    // The Host header is the host part of the base URI, which is the same host the
                    // GET targets. Exceeding the timeout from
                    // Settings.SERVICE_TIMEOUT_IN_MILISECONDS throws into the catch.
                    using (var httpClient = new HttpClient
                    {
                        DefaultRequestHeaders = { Host = new Uri("http://service.livecam.example/LiveCamApi").Host },
                        Timeout = TimeSpan.FromMilliseconds(Settings.SERVICE_TIMEOUT_IN_MILISECONDS)
                    })
                    {
                        // The status code is not checked: any body that comes back is parsed, and
                        // a body that is not a JSON object makes JObject.Parse throw into the
                        // catch.
                        var data =
                            await (await httpClient.GetAsync("http://service.livecam.example/LiveCamApi/LiveCamData/LiveWebcamUSA")).Content
                                .ReadAsStringAsync();
                        var videosJArray = JObject.Parse(data)["liveCamData"];
                        if (videosJArray != null)
                        {
                            foreach (var item in videosJArray.Children())
                            {
                                // The non-nullable int and bool casts throw when their key is
                                // missing or null, for example an item without isInteresting. That
                                // exception lands in the catch and discards every item parsed so
                                // far.
                                VideoThumbModel video = new VideoThumbModel()
                                {
                                    Id = (int)item["id"],
                                    UniqueName = (string)item["uniqueName"],
                                    VideoUri = (string)item["videoUri"],
                                    ImageName = (string)item["imageName"],
                                    Order = (int?)item["order"],
                                    IsInteresting = (bool)item["isInteresting"],
                                    CategoryId = (int)item["categoryId"],
                                    ViewCount = (int)item["viewCount"],
                                    LikeCount = (int)item["likeCount"]
                                };

                                // A missing order becomes int.MaxValue, so the entry compares
                                // greater than every explicit order.
                                if (!video.Order.HasValue)
                                    video.Order = int.MaxValue;

                                // The caption is picked by the two-letter code of the current
                                // culture, so with a German culture the value under de is used.
                                // When the dictionary is null or lacks that code, the plain
                                // caption field is used instead.
                                var captionsByLanguages = item["captionsByLanguages"].ToObject<Dictionary<string, string>>();

                                if (captionsByLanguages != null && captionsByLanguages.ContainsKey(
                                        DependencyService
                                            .Get<ILocalize>().GetCurrentCultureInfo()
                                            .TwoLetterISOLanguageName))
                                    video.Caption = captionsByLanguages[DependencyService
                                        .Get<ILocalize>().GetCurrentCultureInfo()
                                        .TwoLetterISOLanguageName];
                                else
                                    video.Caption = (string)item["caption"];

                                liveCamData.Add(video);
                            }

                            // Set only after the loop finishes, so a partial parse never reports
                            // success.
                            GlobalContainer.VideosApiCallSuccessful = true;
                        }
                    }
                }
                catch (Exception exception)
                {
                    // On failure the flag is cleared and the list is replaced, so items parsed
                    // before the exception are never published.
                    GlobalContainer.VideosApiCallSuccessful = false;
                    Firebase.LogError(new Exception("Live cam bilgileri web servisten getirilirken bir hata oluştu." + Environment.NewLine, exception));
                    liveCamData = new List<VideoThumbModel>();
                }
            }

            // This also runs when offline, which replaces any earlier GlobalContainer.Videos with
            // an empty list.
            GlobalContainer.Videos = liveCamData;
        }

        /// <summary>
        /// Follows the same connectivity, timeout, fallback and flag rules as GetLiveCamDataOnline,
        /// writing to GlobalContainer.Categories and CategoriesApiCallSuccessful.
        /// </summary>
        public static async Task GetCategoriesOnline()
        {
            List<CategoryModel> categories = new List<CategoryModel>();

            if (ConnectivityHelper.IsConnectedToInternet())
            {
                try
                {
                    using (var httpClient = new HttpClient
                    {
                        DefaultRequestHeaders = { Host = new Uri("http://service.livecam.example/LiveCamApi").Host },
                        Timeout = TimeSpan.FromMilliseconds(Settings.SERVICE_TIMEOUT_IN_MILISECONDS)
                    })
                    {
                        var data =
                            await (await httpClient.GetAsync("http://service.livecam.example/LiveCamApi/Category/LiveWebcamUSA")).Content
                                .ReadAsStringAsync();
                        var categoriesJArray = JObject.Parse(data)["categories"];
                        if (categoriesJArray != null)
                        {
                            foreach (var item in categoriesJArray.Children())
                            {
                                // Order and ParentCategoryId use nullable casts, so missing values
                                // stay null instead of throwing. A missing id throws into the
                                // catch and empties the whole list.
                                CategoryModel category = new CategoryModel()
                                {
                                    Id = (int)item["id"],
                                    Order = (int?)item["order"],
                                    ParentCategoryId = (int?)item["parentCategoryId"]
                                };

                                if (!category.Order.HasValue)
                                    category.Order = int.MaxValue;

                                // A name under the current culture's two-letter code wins;
                                // otherwise the plain name field is used.
                                var namesByLanguages = item["namesByLanguages"].ToObject<Dictionary<string, string>>();

                                if (namesByLanguages != null && namesByLanguages.ContainsKey(
                                        DependencyService
                                            .Get<ILocalize>().GetCurrentCultureInfo()
                                            .TwoLetterISOLanguageName))
                                    category.Name = namesByLanguages[DependencyService
                                        .Get<ILocalize>().GetCurrentCultureInfo()
                                        .TwoLetterISOLanguageName];
                                else
                                    category.Name = (string)item["name"];

                                categories.Add(category);
                            }

                            GlobalContainer.CategoriesApiCallSuccessful = true;
                        }
                    }
                }
                catch (Exception exception)
                {
                    GlobalContainer.CategoriesApiCallSuccessful = false;
                    Firebase.LogError(new Exception("Category bilgileri web servisten getirilirken bir hata oluştu." + Environment.NewLine, exception));
                    categories = new List<CategoryModel>();
                }
            }

            // Assigned on every path, so offline or failed calls leave an empty category list.
            GlobalContainer.Categories = categories;
        }

        /// <summary>
        /// Posts the id as the form field LiveCamId and ignores the response, so a rejected request
        /// looks the same as a successful one; only exceptions are logged. No timeout is set, so
        /// HttpClient's default of 100 seconds applies to the awaiting caller.
        /// </summary>
        public static async Task LiveCamWatched(int liveCamId)
        {
            if (ConnectivityHelper.IsConnectedToInternet())
            {
                try
                {
                    var uri = "http://service.livecam.example/LiveCamApi/LiveCamData/IncreaseViewCountOfLiveCam";

                    using (var httpClient = new HttpClient
                    {
                        DefaultRequestHeaders = { Host = new Uri("http://service.livecam.example/LiveCamApi").Host }
                    })
                    {
                        var parameters = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("LiveCamId", liveCamId.ToString())
                        });

                        await httpClient.PostAsync(uri, parameters);
                    }
                }
                catch (Exception exception)
                {
                    Firebase.LogError(new Exception("LiveCamWatched api call'unda bir hata oluştu." + Environment.NewLine, exception));
                }
            }
        }

        /// <summary>
        /// Returns the parsed response only when its LikeId is positive. Being offline, any
        /// exception, or a LikeId of 0 or less all give null, so null covers every failure.
        /// </summary>
        public static async Task<LikeLiveCamResponse> LikeLiveCam(int liveCamId)
        {
            if (ConnectivityHelper.IsConnectedToInternet())
            {
                try
                {
                    var uri = "http://service.livecam.example/LiveCamApi/LiveCamData/LikeLiveCam";
                    string responseBody;

                    using (var httpClient = new HttpClient
                    {
                        DefaultRequestHeaders = { Host = new Uri("http://service.livecam.example/LiveCamApi").Host }
                    })
                    {
                        var parameters = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("LiveCamId", liveCamId.ToString())
                        });

                        var response = await httpClient.PostAsync(uri, parameters);
                        responseBody = await response.Content.ReadAsStringAsync();
                    }

                    var jObject = JObject.Parse(responseBody);
                    if (jObject != null)
                    {
                        // ToObject maps the JSON onto LikeLiveCamResponse by property name. The
                        // status code is not checked, so an error body that still parses is judged
                        // only by its LikeId.
                        var likeResponse = jObject.ToObject<LikeLiveCamResponse>();
                        if (likeResponse != null && likeResponse.LikeId > 0)
                            return likeResponse;
                        return null;
                    }

                    return null;
                }
                catch (Exception exception)
                {
                    Firebase.LogError(new Exception("LikeLiveCam api call'unda bir hata oluştu." + Environment.NewLine, exception));
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Posts the id as the form field LikeId and returns true only for status 200. Any other
        /// status, such as 204 No Content, gives false, as do being offline and any exception.
        /// </summary>
        public static async Task<bool> DislikeLiveCam(int likeId)
        {
            if (ConnectivityHelper.IsConnectedToInternet())
            {
                try
                {
                    var uri = "http://service.livecam.example/LiveCamApi/LiveCamData/DislikeLiveCam";
                    HttpResponseMessage response;

                    using (var httpClient = new HttpClient
                    {
                        DefaultRequestHeaders = { Host = new Uri("http://service.livecam.example/LiveCamApi").Host }
                    })
                    {
                        var parameters = new FormUrlEncodedContent(new[]
                        {
                            new KeyValuePair<string, string>("LikeId", likeId.ToString())
                        });

                        response = await httpClient.PostAsync(uri, parameters);
                    }

                    if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                        return true;
                    return false;
                }
                catch (Exception exception)
                {
                    Firebase.LogError(new Exception("DislikeLiveCam api call'unda bir hata oluştu." + Environment.NewLine, exception));
                    return false;
                }
            }

            return false;
        }
    }
}
