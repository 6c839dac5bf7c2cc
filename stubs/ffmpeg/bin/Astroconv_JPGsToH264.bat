#!/bin/sh
# Stand-in for Astroconv_JPGsToH264.bat, the Windows batch file of the ffmpeg bundle: hands on to Debian's ffmpeg.
# $1 bit (not needed here), $2 input pattern, $3 frames per second, $4 output file: an H.264 video of an even size
exec ffmpeg -nostdin -y -framerate "$3" -i "$2" -c:v libx264 -pix_fmt yuv420p -vf "scale=trunc(iw/2)*2:trunc(ih/2)*2" "$4"
