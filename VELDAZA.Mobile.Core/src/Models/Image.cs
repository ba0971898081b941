/*
 * Describes an image by caption, URLs and a default flag, deriving a bare file name from Url when
 * asked, and groups images into a media list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace VELDAZA.Mobile.Core.Models
{
    public class Image
    {
        private string fileName;

        public string Caption { get; set; }
        
        public string Url { get; set; }
        
        public string AbsoluteUrl { get; set; } 

        public bool IsDefaultImage { get; set; } 

        /// <summary>
        /// Takes the last segment of Url and drops any query string, so "photos/a.jpg?w=200" gives
        /// "a.jpg"; the result is cached, while a null or empty Url is returned as is and not
        /// cached.
        /// </summary>
        public string FileName
        {
            get
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    if (string.IsNullOrEmpty(Url))
                    {
                        return Url;
                    }
                    fileName = Path.GetFileName(Url);
                    if (fileName.Contains("?"))
                    {
                        fileName = fileName.Split('?')[0];
                    }
                }
                return fileName;
            }
        }
    }

    public class Media
    {
        public List<Image> Images { get; set; }
    }
}
