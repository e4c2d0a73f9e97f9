@echo off
echo Teltevex Example %1
pause
