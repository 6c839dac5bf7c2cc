#!/bin/sh
# Stand-in for Astroconv_VideoToPNG.bat, the Windows batch file of the ffmpeg bundle: hands on to Debian's ffmpeg.
# $1 bit (not needed here), $2 video, $3 output pattern of the PNG pictures, $4 frames per second
exec ffmpeg -nostdin -y -i "$2" -vf "fps=$4" "$3"
