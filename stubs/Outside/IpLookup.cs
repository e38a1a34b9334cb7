// The two IP-lookup sites NetHelper reads. Both answers come from the ip_ranges table in data.json.
//   int.dpool.sina.com.cn/iplookup/iplookup.php?ip=..  tab-separated text in GB2312:
//       ret, range start, range end, country, province, city, district, isp, type, desc
//       (ret 1 = found; -2 = not an IPv4 address; -3 = not in any range)
//   city.ip138.com/ip2city.asp  an HTML line with the caller's own address in [brackets].
using System.Net;
using System.Text;

namespace Outside;

public class IpLookup(Store s)
{
    static uint ToUInt(IPAddress a) => (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(a.GetAddressBytes()));

    static IPAddress FromUInt(uint x) => new(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)x)));

    // The narrowest range that holds the address, with its first and last address.
    (IpRange, string, string) Find(IPAddress ip)
    {
        uint x = ToUInt(ip);
        foreach (var r in s.Reg.IpRanges.OrderByDescending(r => int.Parse(r.Cidr.Split('/')[1])))
        {
            var parts = r.Cidr.Split('/');
            int bits = int.Parse(parts[1]);
            uint mask = bits == 0 ? 0 : uint.MaxValue << (32 - bits);
            uint net = ToUInt(IPAddress.Parse(parts[0])) & mask;
            if ((x & mask) == net) return (r, FromUInt(net).ToString(), FromUInt(net | ~mask).ToString());
        }
        return (null, null, null);
    }

    public Reply Lookup(Req r)
    {
        var gb = Encoding.GetEncoding("gb2312");
        if (!IPAddress.TryParse(r.Q("ip"), out var ip) || ip.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
            return Reply.Text("-2", type: "text/html; charset=gb2312", enc: gb);
        var (range, start, end) = Find(ip);
        if (range == null) return Reply.Text("-3", type: "text/html; charset=gb2312", enc: gb);
        string line = string.Join("\t", "1", start, end, range.Country, range.Province, range.City, range.District, range.Isp, "", "");
        return Reply.Text(line, type: "text/html; charset=gb2312", enc: gb);
    }

    public Reply City(Req r)
    {
        var (range, _, _) = IPAddress.TryParse(r.RemoteIp, out var ip) ? Find(ip) : (null, null, null);
        string where = range == null ? "未知" : (range.Province + range.City + " " + range.Isp).Trim();
        if (where == "") where = range.Country;
        string page = "<html>\r\n<head>\r\n<meta http-equiv=\"content-type\" content=\"text/html; charset=utf-8\">\r\n<title>您的IP地址</title>\r\n</head>\r\n"
            + $"<body style=\"margin:0px\"><center>您的IP是：[{r.RemoteIp}] 来自：{where}</center></body></html>";
        return Reply.Text(page, type: "text/html; charset=utf-8");
    }
}
