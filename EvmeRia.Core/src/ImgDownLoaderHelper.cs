/*
 * Downloads a file from a URL to a local path and returns true only when a non-text response has
 * been written out completely. DownloadPicture makes the request and checks the content type, then
 * SaveBinaryFile copies the response body in 1 KB chunks. Exceptions from either step are not
 * caught; they reach the caller after the streams are closed.
 */
using System;
using System.Net;
using System.IO;

namespace EvmeRia.Core
{
    public class ImgDownLoaderHelper
    {
        public static bool DownloadPicture(string picUrl, string savePath, int timeOut)
        {
            bool flag = false;

            //创建下载请求
            WebResponse response = null;
            Stream stream = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(picUrl);

                // Passing -1 keeps HttpWebRequest's default timeout; any other value is taken as
                // milliseconds.
                if (timeOut != -1) request.Timeout = timeOut;

                //将远程图片下载返回数据读取到远程图片流
                response = request.GetResponse();
                stream = response.GetResponseStream();

                //检测图片返回文件的类型
                if (!response.ContentType.ToLower().StartsWith("text/"))
                {
                    flag = SaveBinaryFile(response, savePath);
                }

            }
            finally
            {
                //关闭WebResponse和Stream，完成下载
                if (stream != null) stream.Close();
                if (response != null) response.Close();
            }

            return flag;

        }


        //保存下载文件到本地硬盘
        private static bool SaveBinaryFile(WebResponse response, string savePath)
        {
            bool flag = false;
            byte[] buffer = new byte[1024];  //缓冲区
            Stream outStream = null;
            Stream inStream = null;

            try
            {
                //注意，当文件存在时，先删除原文件
                if (File.Exists(savePath)) File.Delete(savePath);

                //创建文件流
                outStream = System.IO.File.Create(savePath);
                inStream = response.GetResponseStream();

                int l;
                do
                {
                    l = inStream.Read(buffer, 0, buffer.Length);
                    if (l > 0)
                        outStream.Write(buffer, 0, l);
                }
                while (l > 0);

                // A read or write failure throws before this line and leaves a partial file on
                // disk.
                flag = true;

            }
            finally
            {
                if (outStream != null) outStream.Close();
                if (inStream != null) inStream.Close();
            }
            return flag;
        }
    }
}
