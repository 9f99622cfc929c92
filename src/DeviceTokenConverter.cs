/*
 * Converts a device token between raw bytes and text. The bytes-to-string direction follows the
 * selected Mode: it either writes uppercase hex, two characters per byte, or decodes through one
 * of the System.Text encodings. The string-to-bytes direction always parses hex, whatever the
 * Mode. Hex writing and parsing work one nibble at a time, through HexValueToString and
 * HexCharToInt. The Mode is the only state, and it can change between calls.
 */
using System;
using System.Text;


public class DeviceTokenConverter
{
    public enum Mode
	{
		UTF7,
		UTF8,
		UTF32,
		Unicode,
		ASCII,
        Hexadecimal
	}
	
	/// <summary>
	/// The parameterless constructor leaves this at Unicode, which decodes bytes as UTF-16
	/// little-endian.
	/// </summary>
	Mode _mode = Mode.Unicode;
	
	
	public DeviceTokenConverter()
	{
		
	}
	
	public DeviceTokenConverter(Mode convertMode)
	{
		ConvertMode = convertMode;
	}
	
    
	public Mode ConvertMode 
	{ 
		get { return _mode; } 
		set { _mode = value; } 
	}
	
	
	/// <summary>
	/// Decodes according to the current mode; in Hexadecimal mode, { 0x1F, 0xA0 } becomes "1FA0".
	/// </summary>
	public string Convert(byte[] token)
	{
		switch (_mode)
		{
		case Mode.Hexadecimal:
	        return ConvertToHexString(token);
		case Mode.ASCII:
			return Encoding.ASCII.GetString(token);
		case Mode.UTF7:
			return Encoding.UTF7.GetString(token);
		case Mode.UTF8:
			return Encoding.UTF8.GetString(token);
		case Mode.UTF32:
			return Encoding.UTF32.GetString(token);
		case Mode.Unicode:
			return Encoding.Unicode.GetString(token);
		default:
			return string.Empty;
		}
	}
	
	
	/// <summary>
	/// Always parses hex and ignores ConvertMode, so it reverses Convert(byte[]) only when that ran
	/// in Hexadecimal mode.
	/// </summary>
	public byte[] Convert(string token)
	{
		return ConvertToByteArray(token);
	}
	
	
	string ConvertToHexString(byte[] token)
    {
        StringBuilder s = new StringBuilder();
        // One two-character buffer is reused for every byte; new string(buffer) copies it before
        // the next byte overwrites it.
        char[] buffer = new char[2];
        for (int i = 0; i < token.Length; i++)
        {
            ByteToHexString(token[i], ref buffer);
            string b = new string(buffer);
            s.Append(b);
        }
        return s.ToString();
    }
	
	
	byte[] ConvertToByteArray(string token)
	{
	    char[] buffer = new char[2];
	    int length = token.Length;
	    // Rounds up for odd lengths: "ABC" has length 3, giving 3/2 + 3%2 = 2 bytes.
	    int size = length / 2 + length % 2;
	    byte[] b = new byte[size];
	    for (int i = 0; i < token.Length; i += 2)
	    {
	        buffer[0] = token[i];
	        if (i + 1 < token.Length)
	        {
	            buffer[1] = token[i + 1];
	        }
	        else
	        {
	            // A trailing lone digit becomes a high nibble padded with zero, so "ABC" parses as
	            // "AB","C0" and gives { 0xAB, 0xC0 }.
	            buffer[1] = '0';
	        }
	        HexStringToByte(buffer, out b[i/2]);
	    }
	    return b;
	}
	
	
	void ByteToHexString(byte b, ref char[] buffer)
    {
        // For 0xA7 the low nibble 7 goes to buffer[1] and the high nibble 0xA to buffer[0],
        // producing "A7".
        buffer[1] = HexValueToString((byte)(b & 0x0F)); // low 4 bits
        buffer[0] = HexValueToString((byte)((b & 0xF0) >> 4)); // high 4 bits
    }
    
    
    void HexStringToByte(char[] buffer, out byte b)
    {
        int low = 0;
        if (buffer.Length > 1)
        {
            low = HexCharToInt(buffer[1]);
        }
        // The first digit is shifted four bits: "A7" gives (10 << 4) + 7 = 167 = 0xA7.
        b = (byte)((HexCharToInt(buffer[0]) << 4) + low);
    }
    
    
    char HexValueToString(byte value)
    {
        // 0 <= value <= 15
        switch (value)
        {
            case 0x00:  return '0';
            case 0x01:  return '1';
            case 0x02:  return '2';
            case 0x03:  return '3';
            case 0x04:  return '4';
            case 0x05:  return '5';
            case 0x06:  return '6';
            case 0x07:  return '7';
            case 0x08:  return '8';
            case 0x09:  return '9';
            case 0x0A:  return 'A';
            case 0x0B:  return 'B';
            case 0x0C:  return 'C';
            case 0x0D:  return 'D';
            case 0x0E:  return 'E';
            case 0x0F:  return 'F';
            default: 
                break;
        }
        return 'X';
    }
    
    
    int HexCharToInt(char value)
    {
        switch (value)
        {
            case '0' :  return 0x00;
            case '1' :  return 0x01;
            case '2' :  return 0x02;
            case '3' :  return 0x03;
            case '4' :  return 0x04;
            case '5' :  return 0x05;
            case '6' :  return 0x06;
            case '7' :  return 0x07;
            case '8' :  return 0x08;
            case '9' :  return 0x09;
            case 'A' :  return 0x0A;
            case 'B' :  return 0x0B;
            case 'C' :  return 0x0C;
            case 'D' :  return 0x0D;
            case 'E' :  return 0x0E;
            case 'F' :  return 0x0F;
            default:
                break;
        }
        // Any character outside 0-9 and uppercase A-F, including lowercase letters, is read as
        // zero.
        return 0x00;
    }
}
