/*
 * Builds, once per process, an index of every emoji listed in the gzipped emoji-test.txt resource
 * and serves images and picker data from it. The constructor parses the file line by line. It maps
 * each emoji's text to its lower-case, dash-joined code-point name, fills EmojiComponent's picker
 * categories, and compiles MatchOne to find emoji in text. It then pairs each category with its
 * localized name. GetEmojiUriByCode and GetEmojiSource turn emoji text into a pack URI for a PNG
 * under Images/Emoji, probing alternative names through GetEmojiFileCode, and cache the URIs that
 * resolve in revealEmojiCodeDic. Frequently used emoji are kept as JSON in a per-user file, and
 * the EmojiComponent defaults are used when nothing is stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO;
using Newtonsoft.Json;
using Zaldato.DataModel.Models;
using Zaldato.CommonHelper;
using Zaldato.DataCommon.Storage;

namespace Zaldato.Dispatcher.Helpers
{
    public class EmojiHelper
    {
        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe execution, so the constructor and its full parse
        /// of the resource run only once, on the first Instance access.
        /// </summary>
        private static readonly Lazy<EmojiHelper> lazy = new Lazy<EmojiHelper>(() => new EmojiHelper());
        private string m_match_one_string;
        //暂时只有皮肤修饰符和头发样式修饰符两个选项，因此先直接将它们枚举出来。后续如果emoji-test.txt中的特定文本改变了，这里也要随之改动
        private List<string> SkinToneComponents = new List<string>() { "🏻", "🏼", "🏽", "🏾", "🏿" };
        /// <summary>
        /// Index 0 of this list and of SkinToneComponents is special in InitEmojiData. Variants
        /// using only the first modifier are kept and generalised to a pattern, while variants
        /// using any other modifier are dropped.
        /// </summary>
        private List<string> HairStyleComponents = new List<string>() { "🦰", "🦱", "🦳", "🦲" };
        //存放 Emoji 表情标识及其对应文件夹名。对应 Unicode 的 emoji-test.txt
        private Dictionary<string, string> emojiCodeDic = new Dictionary<string, string>();
        //存放 Emoji 表情标识及其对应文件名。对应 Unicode 常见表情
        private Dictionary<string, IReadOnlyDictionary<string, string>> emojiComponentDic = new Dictionary<string, IReadOnlyDictionary<string, string>>();
        //记录使用过的图片url, 只有使用完一次才会记录一一对应关系
        private ConcurrentDictionary<string, string> revealEmojiCodeDic = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Shared scratch buffer used only by GetEmojiFileCode, which clears it at the start of
        /// each call.
        /// </summary>
        private StringBuilder stb = new StringBuilder();
        private string emojiDataPath
        {
            // Asked of UserStorage again on every access rather than stored.
            get { return UserStorage.Instance.GetEmojiDataPath(); }
        }

        private EmojiHelper()
        {
            // InitEmojiData fills the EmojiComponent categories, and InitEmojiModels registers
            // those same dictionary objects under their localized names.
            InitEmojiData();
            InitEmojiModels();
        }

        public static EmojiHelper Instance
        {
            get { return lazy.Value; }
        }

        /// <summary>
        /// Left null when InitEmojiData throws before its last step, because the exception is
        /// swallowed there.
        /// </summary>
        public Regex MatchOne
        {
            get;
            private set;
        }

        private void InitEmojiData()
        {
            try
            {
                var reGroup = new Regex(@"^# group: (.*)");
                var reSubGroup = new Regex(@"^# subgroup: (.*)");
                // Group 1 holds the space-separated hex code points and must end on a hex digit,
                // so the space before ';' is left out. Group 2 holds the status word. For a line
                // starting "2764 FE0F ; fully-qualified # ❤️", group 1 is "2764 FE0F" and group 2
                // is "fully-qualified".
                var reEmoji = new Regex(@"^([0-9a-fA-F ]+[0-9a-fA-F]).*; *([-a-z]*) *# [^ ]* (E[0-9.]* )?(.*)");
                // The pattern is one group of the list items joined by '|'. Its ToString() returns
                // that pattern text, which the replacements below splice into the generalised
                // entries.
                var match_skin_tone = new Regex(@"(" + string.Join("|", SkinToneComponents) + ")");
                var match_hair_style = new Regex(@"(" + string.Join("|", HairStyleComponents) + ")");
                // A man or woman glyph with an optional skin tone; baseBaby is the same for the
                // child glyphs.
                var basePerson = "(👨|👩)(🏻|🏼|🏽|🏾|🏿)?";
                var baseBaby = "(👦|👧|👶)(🏻|🏼|🏽|🏾|🏿)?";
                //这个正则是用来匹配随便匹配合成emoji，不然当 emojiCodeDic 里没有匹配的合成emoji
                //就会把合成emoji替换成白色旗，下面的 has_nonfirst_modifier 只会说明这个emoji是否存在
                //这里作用是把合成emoji直接加到 matches
                var matchNonBasic = new Regex(basePerson + @"(\u200D" + basePerson + ")*" + @"(\u200D" + baseBaby + @")+");
                // Alternatives for MatchOne, stored as literal emoji text or as text with modifier
                // groups.
                var matches = new List<string>();
                // Null before the first group header and for groups the picker doesn't show, so
                // their emoji reach only emojiCodeDic and matches.
                Dictionary<string, string> category = null;
                // The lines are split on both '\r' and '\n', so CRLF input yields empty lines.
                // These match none of the three patterns and fall through.
                foreach (var line in EmojiDescriptionLines())
                {
                    var match = reGroup.Match(line);
                    if (match.Success)
                    {
                        category = EmojiComponent.OfGroup(match.Groups[1].Value);
                        continue;
                    }
                    match = reSubGroup.Match(line);
                    if (match.Success)
                    {
                        // Subgroup headers are recognised only so they are not tried as emoji
                        // lines.
                        continue;
                    }

                    match = reEmoji.Match(line);
                    if (match.Success)
                    {
                        var sequence = match.Groups[1].ToString();
                        //UTF-8 字符
                        string code = string.Join("", sequence.Split(' ').Select(n => char.ConvertFromUtf32(Convert.ToInt32(n, 16))));
                        //对应图片文件夹名
                        string codeLower = string.Join("-", sequence.Split(' ').Select(n => n.ToLower()));
                        // If the same text appears on more than one line, the name from its first
                        // line is kept.
                        if (!emojiCodeDic.ContainsKey(code))
                        {
                            emojiCodeDic.Add(code, codeLower);
                        }
                        // The picker's category takes each fully-qualified emoji once, without a
                        // skin tone or hair style.
                        if (category != null && match.Groups[2].Value == "fully-qualified" && !match_skin_tone.IsMatch(code) && !match_hair_style.IsMatch(code))
                        {
                            // TryAdd keeps the first name for a text and ignores later duplicates.
                            category.TryAdd(code, codeLower);
                        }
                        bool has_modifier = false;
                        // Composed person and child sequences are left out of matches because
                        // MatchOne already starts with matchNonBasic's pattern, which covers them.
                        if (matchNonBasic.Match(code).Success)
                        {
                            continue;
                        }
                        bool has_nonfirst_modifier = false;
                        // Hair styles are replaced first and skin tones second. Each modifier
                        // found becomes the whole alternation group, so one entry covers every
                        // tone or style variant. Example: an emoji with the first skin tone yields
                        // text containing "(🏻|🏼|🏽|🏾|🏿)". The same emoji with the third tone sets
                        // has_nonfirst_modifier and is skipped, since the first-tone line already
                        // produced that pattern.
                        string modifiable = match_skin_tone.Replace(match_hair_style.Replace(code, x =>
                        {
                            has_modifier = true;
                            has_nonfirst_modifier |= x.Value != HairStyleComponents[0];
                            return match_hair_style.ToString();
                        }), x =>
                        {
                            has_modifier = true;
                            has_nonfirst_modifier |= x.Value != SkinToneComponents[0];
                            return match_skin_tone.ToString();
                        });
                        if (has_nonfirst_modifier)
                        {
                            continue;
                        }
                        // Emoji without modifiers go in as their literal text.
                        matches.Add(has_modifier ? modifiable : code);
                    }
                }
                // .NET tries alternatives left to right and takes the first that matches. Ordering
                // longer entries first makes a whole sequence win over a shorter emoji that is its
                // prefix.
                var order = matches.OrderByDescending(x => x.Length);
                // '*' becomes a character class so it matches itself. FE0F becomes optional so
                // text with or without the variation selector still matches.
                var match_text = string.Join("|", order).Replace("*", @"[*]").Replace("\uFE0F", "\uFE0F?");
                // matchNonBasic's pattern comes first, so composed family sequences are tried
                // before the listed emoji.
                m_match_one_string = matchNonBasic.ToString() + "|" + match_text;
                MatchOne = new Regex(@"(" + m_match_one_string + ")");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The decompressed text is read in full and split before the stream is disposed. The
        /// returned array therefore doesn't depend on the stream.
        /// </summary>
        private IEnumerable<string> EmojiDescriptionLines()
        {
            // The one-argument constructor looks the resource up in the assembly of the calling
            // code, which is this one.
            using (var stream = new GZipResourceStream("Zaldato.Dispatcher.EmojiUnicode.emoji-test.txt.gz"))
            {
                return stream.ReadToEnd().Split('\r', '\n');
            }
        }

        /// <summary>
        /// Keys are the localized category names and must differ, because Dictionary.Add throws on
        /// a duplicate key.
        /// </summary>
        private void InitEmojiModels()
        {
            emojiComponentDic.Add(Language.Properties.Resources.EmojiAndPeople, EmojiComponent.EmojiAndPeople);
            emojiComponentDic.Add(Language.Properties.Resources.Nature, EmojiComponent.Nature);
            emojiComponentDic.Add(Language.Properties.Resources.FoodAndDrink, EmojiComponent.FoodAndDrink);
            emojiComponentDic.Add(Language.Properties.Resources.Activity, EmojiComponent.Activity);
            emojiComponentDic.Add(Language.Properties.Resources.TrafficAndPlaces, EmojiComponent.TrafficAndPlaces);
            emojiComponentDic.Add(Language.Properties.Resources.Objects, EmojiComponent.Objects);
            emojiComponentDic.Add(Language.Properties.Resources.Symbols, EmojiComponent.Symbols);
            emojiComponentDic.Add(Language.Properties.Resources.Flags, EmojiComponent.Flags);
        }
    
        /// <summary>
        /// Yields every parsed pair lazily, including minimally qualified and modifier variants
        /// that the picker categories exclude.
        /// </summary>
        public IEnumerable<Tuple<string, string>> GetEmojiList()
        {
            foreach (var keyValues in emojiCodeDic)
            {
                yield return Tuple.Create(keyValues.Key, keyValues.Value);
            }
        }

        int hasQueryEmojis = 0;
        public void QueryEmojis()
        {
            // Exchange sets the flag and returns its old value, so the GetEmojis action starts
            // only on the first call, even across threads. The flag is never reset.
            if (Interlocked.Exchange(ref hasQueryEmojis, 1) == 0)
            {
                Manager.Instance.Plug.StartAction(DataModel.Enums.ActionTypes.GetEmojis, new DataModel.Structs.ActionParamer());
            }
        }

        /// <summary>
        /// 获取emoji图片地址
        /// </summary>
        /// <param name="code">编号</param>
        public string GetEmojiUriByCode(string code)
        {
            string emojiUrl;
            // A cached URI is returned without checking that its image still loads.
            if (revealEmojiCodeDic.TryGetValue(code, out emojiUrl)) return emojiUrl;
            //自定义emoji表情包
            foreach (var component in emojiComponentDic)
            {
                foreach (var item in component.Value)
                {
                    if (item.Key == code)
                    {
                        string uri = "pack://application:,,,/Zaldato.CommonAssets;component/Images/Emoji/" +
                                       item.Value + ".png";
                        revealEmojiCodeDic.TryAdd(code, uri);
                        return uri;
                    }
                }
            }
            // Emoji outside the categories fall back to the full map, with the name adjusted by
            // GetEmojiFileCode.
            if (emojiCodeDic.TryGetValue(code, out string value))
            {
                value = GetEmojiFileCode(value);
                string uri = "pack://application:,,,/Zaldato.CommonAssets;component/Images/Emoji/" + value + ".png";
                try
                {
                    // The image is built only as a probe. Only a URI whose construction doesn't
                    // throw is cached. On an exception the method returns an empty string and
                    // caches nothing, so the next call tries again.
                    new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute)) { CacheOption = BitmapCacheOption.OnLoad }.Freeze();
                    revealEmojiCodeDic.TryAdd(code, uri);
                    return uri;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
            else return string.Empty;
        }
        /// <summary>
        /// 获取emoji图标
        /// </summary>
        /// <param name="key">emoji图片地址 Key</param>
        public ImageSource GetEmojiSource(string key)
        {
            string emojiUrl;
            // A URI cached by either lookup method is reused, but a new frozen image is built on
            // every call. Freezing lets the image be used from other threads.
            if (revealEmojiCodeDic.TryGetValue(key, out emojiUrl))
            {
                var source = new BitmapImage(new Uri(emojiUrl, UriKind.RelativeOrAbsolute)) { CacheOption = BitmapCacheOption.OnLoad };
                source.Freeze();
                return source;
            }
            // Unlike GetEmojiUriByCode, the categories are not searched first. Only the full map
            // is used, with the same name probing.
            if (emojiCodeDic.TryGetValue(key, out string value))
            {
                value = GetEmojiFileCode(value);
                //内置emoji表情
                string uri = "pack://application:,,,/Zaldato.CommonAssets;component/Images/Emoji/" +
                              value + ".png";
                try
                {
                    var source = new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute))
                    { CacheOption = BitmapCacheOption.OnLoad };
                    source.Freeze();
                    revealEmojiCodeDic.TryAdd(key, uri);
                    return source;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else return null;
        }

        //获取文件夹名编码
        //一些组合编码，即使在查找的时候也无法确定究竟是怎样的顺序，因此只能猜测它的规则依次来查找有无。已知模式有两种
        //20d 为高优先级。例如 👩‍🦰不在已读取的数据中，通过 👩‍❤️‍👩已读取 ❤️ 的编码，
        //首先猜测为 👩‍🦰 fe0f-200d-200d，最后猜到 👩‍🦰 200d-fe0f-200d
        //fe0f 为低优先级，最后写。例如 👩❤️👩，👩‍❤️‍👨是已读取编码，结果 👩❤️‍👨 fe0f-200b-fe0f
        private string GetEmojiFileCode(string code)
        {
            // Tries up to two alternative names and accepts one only if it is a value in
            // emojiCodeDic (a linear scan). Otherwise the name is returned unchanged. First
            // "-fe0f" is appended. Then, for "a-200d-b", the candidate "a-fe0f-200d-b" is tried.
            // For "a-200d-b-200d-c", "-fe0f" goes after the second part only, giving
            // "a-200d-b-fe0f-200d-c".
            stb.Clear();
            string candidateCode = code + "-fe0f";
            if (emojiCodeDic.ContainsValue(candidateCode))
            {
                return candidateCode;
            }
            string[] codepoints = code.Split(new string[] { "-200d" }, StringSplitOptions.None);
            if (codepoints.Length == 2)
            {
                candidateCode = codepoints[0] + "-fe0f" + "-200d" + codepoints[1];
                if (emojiCodeDic.ContainsValue(candidateCode))
                {
                    return candidateCode;
                }
            }
            else if (codepoints.Length > 2)
            {
                for (int i = 0; i < codepoints.Length; i++)
                {
                    stb.Append(codepoints[i]);
                    if (i == 1)
                    {
                        stb.Append("-fe0f" + "-200d");
                    }
                    else if (i != (codepoints.Length - 1))
                    {
                        stb.Append("-200d");
                    }
                }
                candidateCode = stb.ToString();
                if (emojiCodeDic.ContainsValue(candidateCode))
                {
                    return candidateCode;
                }
            }
            return code;
        }

        public IEnumerable<EmojiModel> GetEmojiModels()
        {
            foreach (var type in emojiComponentDic)
            {
                foreach (var item in type.Value)
                {
                    yield return new EmojiModel
                    {
                        EmojiCode = item.Key,
                        EmojiUrl = "pack://application:,,,/Zaldato.CommonAssets;component/Images/Emoji/" + item.Value + ".png",
                        GroupName = type.Key,
                        EmojiType = type.Key
                    };
                }
            }
        }
        /// <summary>
        /// 常用表情最大数量
        /// </summary>
        public int FrequentlyMaxLength
        {
            // 6 × 8 = 48.
            get { return 6 * 8; }
        }

        /// <summary>
        /// 获取常用表情
        /// </summary>
        public List<EmojiModel> GetFrequentlyUsedEmojis()
        {
            var lists = new List<EmojiModel>(4);

            ReadFrequentlyUsedEmojis(out lists);

            // The list is empty when there is no file, when it holds no entries, or when reading
            // failed. In those cases the four defaults are shown, each stamped with the current
            // time and a zero use count.
            if (lists.Count == 0)
            {
                foreach (var item in EmojiComponent.DefaultFrequentlyUsedEmojis)
                {
                    lists.Add(new EmojiModel
                    {
                        EmojiCode = item.Key,
                        EmojiUrl = "pack://application:,,,/Zaldato.CommonAssets;component/Images/Emoji/" + item.Value + ".png",
                        GroupName = Language.Properties.Resources.FrequentlyUsed,
                        UseCount = 0,
                        LastUseTs = TimeHelper.GetTimeStamp(),
                        IsFrequentlyUsed = true,
                        EmojiType = GetEmojiTypeByCode(item.Key)
                    });
                }
            }
            return lists;
        }

        public void SaveFrequentlyUsedEmojis(List<EmojiModel> models)
        {
            string jsonstr;
            // 48 + 22 = 70. With 70 or more models, only the 70 with the highest UseCount are
            // written, ties going to the latest LastUseTs. Example: 75 models leave 70 on disk.
            // Smaller lists are written as given.
            int savenum = FrequentlyMaxLength + 22;
            if (models.Count >= savenum)
            {
                jsonstr = JsonConvert.SerializeObject(models.OrderByDescending(v => v.UseCount).ThenByDescending(v => v.LastUseTs).Take(savenum));
            }
            else
            {
                jsonstr = JsonConvert.SerializeObject(models);
            }


            using (FileStream fs = new FileStream(emojiDataPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                fs.Seek(0, SeekOrigin.Begin);
                // Truncating after OpenOrCreate keeps a shorter JSON text from leaving old bytes
                // at the end of the file.
                fs.SetLength(0); //清空txt文件  
                using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
                {
                    // Encoding.UTF8 writes a byte-order mark, which the UTF-8 StreamReader in
                    // ReadFrequentlyUsedEmojis recognises and skips.
                    sw.Write(jsonstr);
                }
            }

        }

        private bool ReadFrequentlyUsedEmojis(out List<EmojiModel> datas)
        {
            // datas is replaced only after deserialization succeeds. A missing file, JSON "null"
            // or a failure therefore all leave an empty list.
            datas = new List<EmojiModel>(4);

            try
            {
                if (!File.Exists(emojiDataPath)) return false;

                using (FileStream fs = new FileStream(emojiDataPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader reader = new StreamReader(fs, Encoding.UTF8))
                    {
                        var jsonstr = reader.ReadToEnd();
                        datas = JsonConvert.DeserializeObject<List<EmojiModel>>(jsonstr) ?? new List<EmojiModel>(4);
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // When reading or parsing fails, the file is deleted so later reads start from the
                // defaults.
                File.Delete(emojiDataPath);
                return true;
            }
        }

        /// <summary>
        /// Returns the localized name of the first category holding the code, or an empty string
        /// when none does.
        /// </summary>
        private string GetEmojiTypeByCode(string code)
        {
            foreach (var type in emojiComponentDic)
            {
                foreach (var item in type.Value)
                {
                    if (code == item.Key)
                        return type.Key;
                }
            }

            return string.Empty;
        }
    }

}
