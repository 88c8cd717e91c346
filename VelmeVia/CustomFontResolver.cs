/*
 * Supplies font data to PdfSharp, which first asks ResolveTypeface for a face key and then passes
 * that key to GetFont for the file bytes. Six family names, matched case-insensitively, map to
 * keys of the form Family#Style, and GetFont reads the matching .ttf file from the Windows Fonts
 * folder. Loaded bytes go into a static dictionary keyed by face name and shared by all instances,
 * so each face is read from disk at most once per process. Unknown family names resolve to null,
 * and unknown keys return null from GetFont.
 */
using System;
using System.Collections.Generic;
using PdfSharp.Fonts;
using System.IO;

namespace VelmeVia
{
    // IFontResolver를 사용하여 사용자 정의 폰트를 등록할 수 있도록 함.
    // 특정 폰트 이름에 대해 Windows 폰트 폴더의 .ttf 파일을 매핑해줌.

    public class CustomFontResolver : IFontResolver
    {

        // 동일 폰트 캐싱용(옵션)
        static readonly Dictionary<string, byte[]> FontCache = new Dictionary<string, byte[]>();

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            // 'regular', 'bold' 등을 조합해 실제 폰트 파일을 찾는 Key 생성
            // 예: "Arial#Regular", "Arial#Bold"
            string style = "Regular";
            // The style suffix comes from the two flags; for example isBold true and isItalic
            // false on "times new roman" gives TimesNewRoman#Bold, which GetFont later reads from
            // timesbd.ttf.
            if (isBold && isItalic) style = "BoldItalic";
            else if (isBold) style = "Bold";
            else if (isItalic) style = "Italic";

            if (familyName.Equals("Arial", StringComparison.OrdinalIgnoreCase))
            {
                // Arial 폰트에 대한 기본 키(예: Arial#Regular)
                return new FontResolverInfo($"Arial#{style}");
            }

            if (familyName.Equals("Courier", StringComparison.OrdinalIgnoreCase))
            {
                // Courier 폰트에 대한 기본 키(예: Courier#Regular)
                return new FontResolverInfo($"Courier#{style}");
            }

            // Multi-word names lose their spaces in the key, and "Courier" and "Courier New" get
            // separate prefixes. GetFont's Courier# test never matches CourierNew# keys, because
            // the # has to follow Courier directly.
            if (familyName.Equals("Courier New", StringComparison.OrdinalIgnoreCase))
            {
                // Courier New 폰트에 대한 기본 키(예: CourierNew#Regular)
                return new FontResolverInfo($"CourierNew#{style}");
            }

            if (familyName.Equals("Microsoft Sans Serif", StringComparison.OrdinalIgnoreCase))
            {
                // Microsoft Sans Serif 폰트에 대한 기본 키(예: MicrosoftSansSerif#Regular)
                return new FontResolverInfo($"MicrosoftSansSerif#{style}");
            }
            if (familyName.Equals("MS Reference Sans Serif", StringComparison.OrdinalIgnoreCase))
            {
                // MS Reference Sans Serif 폰트에 대한 기본 키(예: MSReferenceSansSerif#Regular)
                return new FontResolverInfo($"MSReferenceSansSerif#{style}");
            }




            if (familyName.Equals("Times New Roman", StringComparison.OrdinalIgnoreCase))
            {
                // Times New Roman 폰트에 대한 기본 키(예: TimesNewRoman#Regular)
                return new FontResolverInfo($"TimesNewRoman#{style}");
            }

            // Any other family name, including variants such as "Arial Black", gets null.
            return null;
        }

        /// <summary>
        /// Each branch checks the cache first and, only on a miss, builds the path and reads the
        /// file. Cached entries are never evicted, so every face used stays in memory for the life
        /// of the process. A missing file throws FileNotFoundException and caches nothing, so the
        /// next request tries the disk again.
        /// </summary>
        public byte[] GetFont(string faceName)
        {
            // 여기서 "필요한 글꼴 파일"을 메모리에 읽어서 byte[]로 반환
            // 위 ResolveTypeface()에서 넘겨준 FaceName에 따라 분기 처리

           

            if (faceName.StartsWith("Arial#"))
            {
                // 캐시 확인
                if (!FontCache.ContainsKey(faceName))
                {
                    // The text after # picks one of four Arial files. Any other suffix leaves the
                    // file name empty, so the path points at the Fonts folder itself, File.Exists
                    // returns false for it, and the call throws.
                    string arialStyle = faceName.Split('#')[1];

                    string ttfName = "";
                    if (arialStyle == "Regular") ttfName = "arial.ttf";
                    else if (arialStyle == "Bold") ttfName = "arialbd.ttf";
                    else if (arialStyle == "Italic") ttfName = "ariali.ttf";
                    else if (arialStyle == "BoldItalic") ttfName = "arialbi.ttf";

                    string path = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                        ttfName
                    );

                    if (File.Exists(path))
                    {
                        FontCache[faceName] = File.ReadAllBytes(path);
                    }
                    else
                    {
                        throw new FileNotFoundException($"Arial font file not found at: {path}");
                    }
                }

                return FontCache[faceName];
            }
            else if (faceName.StartsWith("Courier#"))
            {
                // 캐시 확인
                if (!FontCache.ContainsKey(faceName))
                {
                    // Courier uses cour.ttf for every style, but each style key is cached
                    // separately. Courier#Bold and Courier#Regular therefore read the same file
                    // twice and keep two copies.
                    string ttfName = "cour.ttf";

                    string path = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                        ttfName
                    );

                    if (File.Exists(path))
                    {
                        FontCache[faceName] = File.ReadAllBytes(path);
                    }
                    else
                    {
                        throw new FileNotFoundException($"Courier font file not found at: {path}");
                    }
                }

                return FontCache[faceName];
            }
            else if (faceName.StartsWith("CourierNew#"))
            {
                // 캐시 확인
                if (!FontCache.ContainsKey(faceName))
                {
                    // Courier New has a separate file per style, chosen the same way as for Arial.
                    string courierStyle = faceName.Split('#')[1];

                    string ttfName = "";

                    if (courierStyle == "Regular") ttfName = "cour.ttf";
                    else if (courierStyle == "Bold") ttfName = "courbd.ttf";
                    else if (courierStyle == "Italic") ttfName = "couri.ttf";
                    else if (courierStyle == "BoldItalic") ttfName = "courbi.ttf";

                    string path = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                        ttfName
                    );

                    if (File.Exists(path))
                    {
                        FontCache[faceName] = File.ReadAllBytes(path);
                    }
                    else
                    {
                        throw new FileNotFoundException($"Courier New font file not found at: {path}");
                    }
                }

                return FontCache[faceName];
            }
            else if (faceName.StartsWith("MicrosoftSansSerif#"))
            {
                if (!FontCache.ContainsKey(faceName))
                {
                   

                    // Microsoft Sans Serif serves micross.ttf for every style, so bold or italic
                    // requests receive the regular outlines.
                    string ttfName = "micross.ttf";

                    string path = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                        ttfName
                    );

                    if (File.Exists(path))
                    {
                        FontCache[faceName] = File.ReadAllBytes(path);
                    }
                    else
                    {
                        throw new FileNotFoundException($"Microsoft Sans Serif font file not found at: {path}");
                    }
                }

                return FontCache[faceName];
            }
            else if (faceName.StartsWith("MSReferenceSansSerif#"))
            {
                if (!FontCache.ContainsKey(faceName))
                {


                    // MS Reference Sans Serif likewise maps every style to REFSAN.ttf, with one
                    // cache entry per style key.
                    string ttfName = "REFSAN.ttf";

                    string path = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                        ttfName
                    );

                    if (File.Exists(path))
                    {
                        FontCache[faceName] = File.ReadAllBytes(path);
                    }
                    else
                    {
                        throw new FileNotFoundException($"MS Reference Sans Serif font file not found at: {path}");
                    }
                }

                return FontCache[faceName];
            }
            else if (faceName.StartsWith("TimesNewRoman#"))
            {
                // 캐시 확인
                if (!FontCache.ContainsKey(faceName))
                {
                    // Times New Roman follows the four-file scheme; for example
                    // TimesNewRoman#BoldItalic reads timesbi.ttf.
                    string timesStyle = faceName.Split('#')[1];

                    string ttfName = "";
                    if (timesStyle == "Regular") ttfName = "times.ttf";
                    else if (timesStyle == "Bold") ttfName = "timesbd.ttf";
                    else if (timesStyle == "Italic") ttfName = "timesi.ttf";
                    else if (timesStyle == "BoldItalic") ttfName = "timesbi.ttf";

                    string path = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
                        ttfName
                    );

                    if (File.Exists(path))
                    {
                        FontCache[faceName] = File.ReadAllBytes(path);
                    }
                    else
                    {
                        throw new FileNotFoundException($"Times New Roman font file not found at: {path}");
                    }
                }

                return FontCache[faceName];
            }
            // Keys that don't start with one of the six prefixes produced by ResolveTypeface fall
            // through to null.
            return null;
        }





    }

}
